/*
 * Talks to a GPS tracking HTTP API by building GET URLs from path templates on DOMAIN_NAME,
 * fetching them through GetHTTPAsync and turning the XML replies into model objects, error records
 * or exceptions. Every user-supplied query value passes through EscapeQueryValue before it is
 * formatted into a template. The list readers GetUnitList, GetRouteLog and GetRoutes check a reply
 * in a fixed order: empty body, then a server ErrorCode, then the HTTP status. Only after those
 * checks do they parse the reply and append to the caller's list. The XML parsers share one
 * forward-only XmlReader loop in which XNode.ReadFrom consumes a whole matching element and leaves
 * the reader on the next node. Route KML is fetched as raw text and turned into styled line parts
 * by ParseKML.
 */
using System;
using System.Collections.Generic;
using Shared.Services;
using System.Xml;
using System.IO;
using Shared.Model;
using System.Net;
using System.Text;
using System.Xml.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Linq;
using Shared.Interfaces;
using System.Globalization;
using Xamarin.Forms.Maps;
using Xamarin.Forms;

namespace Shared.Daos {
	/// <summary>
	/// All members are static. DOMAIN_NAME is the only field assigned after initialisation, and
	/// that happens once, in the static constructor.
	/// </summary>
	public class Dao {

		/// <summary>
		/// Default base address. It has no trailing slash because every path template below begins
		/// with '/'.
		/// </summary>
		private static string DOMAIN_NAME = "http://api.tracking.example";

		/// <summary>
		/// Templates for string.Format. In each of them {0} and {1} are the escaped username and
		/// password. The remaining placeholders are filled in the order the matching Build...Url
		/// method passes its arguments, so a template and its builder must change together.
		/// </summary>
		private static string API_UNIT_LIST = "/gps/api.aspx?user={0}&pass={1}&listall=true&ver=2&out=xml";
		/// <summary>
		/// {3} is the numeric state and {4} the comment, which follows BuildSetRemoteStatusUrl's
		/// argument order rather than the order of the parameter names.
		/// </summary>
		private static string API_REMOTE_SETSTATUS = "/gps/api.aspx?user={0}&pass={1}&unit={2}&reg=set_switch_state&state={3}&comment={4}&lng={5}&out=xml";
		private static string API_REMOTE_GETSTATUS = "/gps/api.aspx?user={0}&pass={1}&reg=get_switch_state&lng={2}&out=xml";
		/// <summary>
		/// {3} receives the minutes as a plain int, which needs no escaping.
		/// </summary>
		private static string API_SUSPENCONTROLCENTRAL = "/gps/api.aspx?user={0}&pass={1}&unit={2}&com=cc_suspend&minutes={3}&comment={4}&lng={5}&out=xml";
		/// <summary>
		/// {3} and {4} take the eight-digit day strings built in BuildRouteLogUrl.
		/// </summary>
		private static string ROUTELOG_LIST = "/gps/api.aspx?user={0}&pass={1}&com=routes&unit={2}&begin={3}&end={4}&out=xml";
		private static string ROUTELOG_STATUS = "/gps/api.aspx?user={0}&pass={1}&com=setroutetype&unit={2}&routeid={3}&type={4}&out=xml";
		private static string ROUTELOG_COMMENT = "/gps/api.aspx?user={0}&pass={1}&com=setroutecomment&unit={2}&routeid={3}&comment={4}&out=xml";
		private static string ROUTES_LIST = "/gps/api.aspx?user={0}&pass={1}&routes=true&out=xml";
		/// <summary>
		/// Same request as ROUTES_LIST with an added routeid. GetRouteKML returns this reply
		/// unparsed.
		/// </summary>
		private static string ROUTES_KML = "/gps/api.aspx?user={0}&pass={1}&routes=true&routeid={2}&out=xml";

		/// <summary>
		/// Initializes static members of the <see cref="T:Shared.Daos.Dao"/> class.
		/// </summary>
		static Dao() {
			// DependencyService.Get returns null when no platform registered an IDomainSettings
			// implementation, and in that case the default base address stays. As a static
			// constructor this runs once, before the first URL is built.
			var ds = DependencyService.Get<IDomainSettings>();
			if (ds != null) {
				DOMAIN_NAME = ds.GetDomainName();
			}
		}

		/// <summary>
		/// Sets the remote status.
		/// </summary>
		/// <returns>The remote status.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="unit">Unit.</param>
		/// <param name="message">Message.</param>
		/// <param name="state">State.</param>
		/// <param name="language">Language.</param>
		public static async Task<PelravelError> SetRemoteStatus(string username, string password, Unit unit, string message, RemoteState state, string language = "da") {

			// The HTTP status is not checked here. Any reply, including the empty body left by a
			// timeout, goes to GetError, which reports Code -1 when no integer ErrorCode can be
			// read. A null unit throws on unit.Id before any request is sent.
			HttpReply reply = await GetHTTPAsync(BuildSetRemoteStatusUrl(username, password, unit.Id, message, state, language));
			PelravelError error = GetError(reply.Reply);
			return error;
		}

		/// <summary>
		/// Gets the remote status.
		/// </summary>
		/// <returns>The remote status.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="language">Language.</param>
		public static async Task<RemoteStateResponse> GetRemoteStatus(string username, string password, string language = "da") {

			HttpReply reply = await GetHTTPAsync(BuildGetRemoteStatusUrl(username, password, language));
			RemoteStateResponse response = null;
			// GetHTTPAsync marks a timeout with RequestTimeout and other failures with Ambiguous,
			// so only a successful reply reaches the parser. On failure the caller gets null
			// instead of an exception.
			if (reply.StatusCode != HttpStatusCode.RequestTimeout && reply.StatusCode != HttpStatusCode.Ambiguous) {
				response = GetRemoteStateResponse(reply.Reply);
			}
			return response;
		}

		/// <summary>
		/// Builds the set remote status URL.
		/// </summary>
		/// <returns>The set remote status URL.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="unitid">Unitid.</param>
		/// <param name="message">Message.</param>
		/// <param name="state">State.</param>
		/// <param name="language">Language.</param>
		private static string BuildSetRemoteStatusUrl(string username, string password, string unitid, string message, RemoteState state, string language) {
			// RemoteState is sent as its integer: BUSINESS as 0 and PRIVATE as 1. A message such
			// as "to client" is sent as "to%20client".
			return DOMAIN_NAME + string.Format(API_REMOTE_SETSTATUS, EscapeQueryValue(username), EscapeQueryValue(password), EscapeQueryValue(unitid), (int)state, EscapeQueryValue(message), EscapeQueryValue(language));
		}

		/// <summary>
		/// Builds the get remote status URL.
		/// </summary>
		/// <returns>The get remote status URL.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="language">Language.</param>
		private static string BuildGetRemoteStatusUrl(string username, string password, string language) {
			return DOMAIN_NAME + string.Format(API_REMOTE_GETSTATUS, EscapeQueryValue(username), EscapeQueryValue(password), EscapeQueryValue(language));
		}

		/// <summary>
		/// Escapes a value for use in a URL query string.
		/// </summary>
		/// <returns>The escaped value.</returns>
		/// <param name="value">Value.</param>
		private static string EscapeQueryValue(string value) {
			// A null value becomes an empty query value rather than an exception. EscapeDataString
			// percent-encodes reserved characters, so a password "a&b=c" is sent as "a%26b%3Dc"
			// and cannot split into extra query parameters.
			return Uri.EscapeDataString(value ?? string.Empty);
		}

		/// <summary>
		/// Sends the control central suspend message.
		/// </summary>
		/// <returns>The control central suspend message.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="unit">Unit.</param>
		/// <param name="message">Message.</param>
		/// <param name="minutes">Minutes.</param>
		/// <param name="language">Language.</param>
		public static async Task<PelravelError> SendControlCentralSuspendMessage(string username, string password, Unit unit, string message, int minutes, string language = "da") {

			// As in SetRemoteStatus, the result is whatever GetError reads from the body; no HTTP
			// status is consulted.
			HttpReply reply = await GetHTTPAsync(BuildSuspendControlCentralUrl(username, password, unit.Id, message, minutes, language));
			PelravelError error = GetError(reply.Reply);
			return error;
		}

		/// <summary>
		/// Builds the suspend control central URL.
		/// </summary>
		/// <returns>The suspend control central URL.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="unitid">Unitid.</param>
		/// <param name="message">Message.</param>
		/// <param name="minutes">Minutes.</param>
		/// <param name="language">Language.</param>
		private static string BuildSuspendControlCentralUrl(string username, string password, string unitid, string message, int minutes, string language) {
			return DOMAIN_NAME + string.Format(API_SUSPENCONTROLCENTRAL, EscapeQueryValue(username), EscapeQueryValue(password), EscapeQueryValue(unitid), minutes, EscapeQueryValue(message), EscapeQueryValue(language));
		}

		/// <summary>
		/// Gets the unit list.
		/// </summary>
		/// <returns>The unit list.</returns>
		/// <param name="resultList">Result list.</param>
		public static async Task GetUnitList(IList<Unit> resultList, string username, string password) {

			// Results are appended to resultList, and any entries already in it stay.
			HttpReply reply = await GetHTTPAsync(BuildUnitListRequestUrl(username, password));

			// A timeout leaves the body empty, so this branch reports both a timeout and a lost
			// connection. It passes on the status (408 for a timeout, 300 for other failures) and
			// the stack-trace text so callers can tell the two apart.
			if (string.IsNullOrWhiteSpace(reply.Reply)) {
				throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_EMPTYRESPONSE, "Empty response", null, (int)reply.StatusCode, reply.ErrorMessage);
			}

			try {
				// The server's ErrorCode is checked before the HTTP status, so a failed reply that
				// still carries an XML ErrorCode is reported with that code, cast straight to
				// ResponseExceptionCode. GetErrorCode returns 0 when the element is absent or not
				// an integer.
				var errorcode = GetErrorCode(reply.Reply);
				if (errorcode != 0) {
					throw new Service.ResponseException((Service.ResponseExceptionCode)errorcode, "DaoHTTP.GetUnitList Response contains XML error from server", null, (int)reply.StatusCode, reply.ErrorMessage);
				}

				// Worked case: a 500 reply whose XML body has no ErrorCode gives errorcode 0
				// above. GetHTTPAsync has already set StatusCode to Ambiguous, so this line throws
				// ERROR_HTTPSTATUSCODE carrying 300.
				if (reply.StatusCode != HttpStatusCode.OK) {
					throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_HTTPSTATUSCODE, "DaoHTTP.GetUnitList Server Responden with StatusCode != 200 (OK)", null, (int)reply.StatusCode, reply.ErrorMessage);
				}

				// ToList parses the whole reply before the first Add, so a parse failure part-way
				// through leaves resultList unchanged.
				foreach (var unit in ParseUnitXML(reply.Reply).ToList()) {
					resultList.Add(unit);
				}
			} catch (Exception e) when (!(e is Service.ResponseException)) {
				throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_UNKNOWN, "DaoHTTP.GetUnitList Response could not be read", e, (int)reply.StatusCode, reply.ErrorMessage);
			}
		}

		/// <summary>
		/// Updates the unit list.
		/// </summary>
		/// <param name="unitList">Unit list.</param>
		public static async void UpdateUnitList(IList<Unit> unitList, string username, string password) {

			// Because the method is async void, a caller cannot await it or catch its exceptions,
			// and the units are updated some time after the call returns.
			HttpReply reply = await GetHTTPAsync(BuildUnitListRequestUrl(username, password));

			try {
				// There are no empty-body, error-code or status checks here: an empty body yields
				// no units, and any parse exception is swallowed. The parser is lazy and not
				// materialised, so units matched before a failure keep their updates.
				foreach (var unit in ParseUnitXML(reply.Reply)) {
					// Matching is by Id, and with duplicate Ids only the first list entry is
					// updated. Units in the reply with no counterpart in unitList are ignored, and
					// list entries missing from the reply are left as they were.
					var reqUnit = unitList.FirstOrDefault((unitItem) => {
						return unitItem.Id == unit.Id;
					});
					reqUnit?.Update(unit);

				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Builds the unit list request URL.
		/// </summary>
		/// <returns>The unit list request URL.</returns>
		private static string BuildUnitListRequestUrl() {
			// Takes the credentials from the shared Service settings instead of from arguments,
			// then defers to the two-argument overload.
			Settings settings = Service.Instance.Settings;
			return BuildUnitListRequestUrl(settings.Username, settings.Password);
		}

		/// <summary>
		/// Builds the unit list request URL.
		/// </summary>
		/// <returns>The unit list request URL.</returns>
		private static string BuildUnitListRequestUrl(string username, string password) {
			return DOMAIN_NAME + string.Format(API_UNIT_LIST, EscapeQueryValue(username), EscapeQueryValue(password));
		}

		/// <summary>
		/// Gets the HTTP reply through an HttpWebRequest.
		/// </summary>
		/// <returns>The HTTP reply.</returns>
		/// <param name="url">URL.</param>
		private async static Task<HttpReply> GetHTTPWebRequestAsync(string url) {

			string content = "";
			// Ambiguous is the starting status, so a failure before any response comes back as
			// 300, the same marker GetHTTPAsync uses.
			HttpStatusCode statuscode = HttpStatusCode.Ambiguous;

			try {
				var client = HttpWebRequest.Create(url) as HttpWebRequest;
				client.Method = "GET";
				client.ContinueTimeout = 15 * 1000;

				using (var response = await client.GetResponseAsync() as HttpWebResponse) {
					statuscode = response.StatusCode;

					if (statuscode == HttpStatusCode.OK) {

						// The body is decoded as ISO-8859-1 whatever charset the response headers
						// declare.
						using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("ISO-8859-1"))) {
							content = sr.ReadToEnd();
						}

					} else {
						using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("ISO-8859-1"))) {
							content = sr.ReadToEnd();
						}

						//Hvis serveren ikke svare med statuscode == OK sendes der serverError til parent metoden.
						content = "";
					}
					response.Dispose();
				}

			} catch (WebException) {
				// HttpWebRequest raises WebException both for network failures and for error
				// statuses such as 404 or 500. Each of these is therefore reported as
				// RequestTimeout with empty content.
				statuscode = HttpStatusCode.RequestTimeout;
			} catch (Exception) {
				// Any other exception returns the empty content with the starting Ambiguous
				// status.
				return new HttpReply() { Reply = content, StatusCode = statuscode };
			}
			return new HttpReply() { Reply = content, StatusCode = statuscode };
		}

		/// <summary>
		/// Value type returned by both fetch helpers. StatusCode doubles as an outcome marker: a
		/// real success code, RequestTimeout, or Ambiguous for other failures. GetHTTPAsync fills
		/// ErrorMessage with a stack trace only on failure.
		/// </summary>
		public struct HttpReply {
			public string Reply { get; set; }
			public HttpStatusCode StatusCode { get; set; }
			public string ErrorMessage { get; set; }
		}

		/// <summary>
		/// Gets the HTTP reply through an HttpClient.
		/// </summary>
		/// <returns>The HTTP reply.</returns>
		/// <param name="url">URL.</param>
		private async static Task<HttpReply> GetHTTPAsync(string url) {

			var content = "";
			var errorMessage = "";
			var statuscode = HttpStatusCode.Ambiguous;

			try {
				// A new HttpClient is created and disposed for each request. Passing the 30-second
				// Timeout surfaces as a TaskCanceledException, which is caught below.
				using (var client = new HttpClient()) {

					client.Timeout = TimeSpan.FromSeconds(30.0);
					var response = await client.GetAsync(url);

					// The body is read before EnsureSuccessStatusCode, so on an error status it
					// stays in content and is still returned. The HttpRequestException thrown next
					// lands in the general catch, which keeps Ambiguous instead of the server's
					// code.
					content = await response.Content.ReadAsStringAsync();
					response.EnsureSuccessStatusCode();

					return new HttpReply() { Reply = content, StatusCode = response.StatusCode };
				}
			} catch (TaskCanceledException e) {
				// A timeout leaves content empty, so callers that test for an empty body treat it
				// as no reply.
				statuscode = HttpStatusCode.RequestTimeout;
				errorMessage = e?.StackTrace;
			} catch (WebException e) {
				statuscode = HttpStatusCode.RequestTimeout;
				errorMessage = e?.StackTrace;
			} catch (Exception e) {
				// Everything else, including connection failures and error statuses, keeps
				// Ambiguous (300) as the status.
				errorMessage = e?.StackTrace;
			}
			return new HttpReply() { Reply = content, StatusCode = statuscode, ErrorMessage = errorMessage };
		}

		/// <summary>
		/// Builds the route status URL.
		/// </summary>
		/// <returns>The route status URL.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="unitid">Unitid.</param>
		/// <param name="routeid">Routeid.</param>
		/// <param name="status">Status.</param>
		private static string BuildRouteStatusUrl(string username, string password, string unitid, string routeid, int status) {
			// status is the integer value of RemoteState as passed by SetRouteState: 0 for
			// BUSINESS and 1 for PRIVATE.
			return DOMAIN_NAME + string.Format(ROUTELOG_STATUS, EscapeQueryValue(username), EscapeQueryValue(password), EscapeQueryValue(unitid), EscapeQueryValue(routeid), status);
		}

		/// <summary>
		/// Builds the route comment URL.
		/// </summary>
		/// <returns>The route comment URL.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="unitid">Unitid.</param>
		/// <param name="routeid">Routeid.</param>
		/// <param name="comment">Comment.</param>
		private static string BuildRouteCommentUrl(string username, string password, string unitid, string routeid, string comment) {
			return DOMAIN_NAME + string.Format(ROUTELOG_COMMENT, EscapeQueryValue(username), EscapeQueryValue(password), EscapeQueryValue(unitid), EscapeQueryValue(routeid), EscapeQueryValue(comment));
		}

		/// <summary>
		/// Builds the route log URL.
		/// </summary>
		/// <returns>The route log URL.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="unitid">Unitid.</param>
		/// <param name="begindate">Begindate.</param>
		/// <param name="enddate">Enddate.</param>
		private static string BuildRouteLogUrl(string username, string password, string unitid, DateTime begindate, DateTime enddate) {
			var bdate = begindate.ToString("yyyyMMdd"); // ISO 8601 -> https://de.wikipedia.org/wiki/ISO_8601
			var edate = enddate.ToString("yyyyMMdd"); // ISO 8601 -> https://de.wikipedia.org/wiki/ISO_8601

			// Only the calendar day of each DateTime is sent and the time of day is dropped, so
			// two values on the same day give equal begin and end strings.
			return DOMAIN_NAME + string.Format(ROUTELOG_LIST, EscapeQueryValue(username), EscapeQueryValue(password), EscapeQueryValue(unitid), bdate, edate);
		}

		/// <summary>
		/// Gets the route log.
		/// </summary>
		/// <returns>The route log.</returns>
		/// <param name="resultList">Result list.</param>
		public static async Task GetRouteLog(IList<LogRoute> resultList, string username, string password, string unitid, DateTime begindata, DateTime enddate) {

			// Checks replies in the same order as GetUnitList, but the ResponseExceptions thrown
			// here carry no HTTP status or error message.
			HttpReply reply = await GetHTTPAsync(BuildRouteLogUrl(username, password, unitid, begindata, enddate));

			if (string.IsNullOrWhiteSpace(reply.Reply)) {
				throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_EMPTYRESPONSE, "DaoRouteLog.GetRouteLog empty response from server", null);
			}

			try {
				var errorcode = GetErrorCode(reply.Reply);
				if (errorcode != 0) {
					throw new Service.ResponseException((Service.ResponseExceptionCode)errorcode, "DaoRouteLog.GetRouteLog Response contains XML error from server", null);
				}

				if (reply.StatusCode != HttpStatusCode.OK) {
					throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_HTTPSTATUSCODE, "DaoHTTP.GetRouteLog Server Responden with StatusCode != 200 (OK)", null);
				}

				// The reply is materialised before adding, so a malformed reply adds no partial
				// log.
				foreach (var log in ParseUnitLogXML(reply.Reply).ToList()) {
					resultList.Add(log);
				}
			} catch (Exception e) when (!(e is Service.ResponseException)) {
				throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_UNKNOWN, "DaoRouteLog.GetRouteLog Response could not be read", e);
			}
		}

		/// <summary>
		/// Sets the route state.
		/// </summary>
		/// <returns>The route state.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="unit">Unit.</param>
		/// <param name="routeid">Routeid.</param>
		/// <param name="state">State.</param>
		public static async Task<PelravelError> SetRouteState(string username, string password, Unit unit, string routeid, RemoteState state) {

			// The server receives this enum integer, so reordering RemoteState would change the
			// meaning of every request sent.
			int newstate = (int)state;
			HttpReply reply = await GetHTTPAsync(BuildRouteStatusUrl(username, password, unit.Id, routeid, newstate));
			PelravelError error = GetError(reply.Reply);
			return error;
		}

		/// <summary>
		/// Sets the route comment.
		/// </summary>
		/// <returns>The route comment.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		/// <param name="unit">Unit.</param>
		/// <param name="routeid">Routeid.</param>
		/// <param name="comment">Comment.</param>
		public static async Task<PelravelError> SetRouteComment(string username, string password, Unit unit, string routeid, string comment) {

			// The comment is percent-encoded, so spaces and symbols in free text cannot break the
			// query.
			HttpReply reply = await GetHTTPAsync(BuildRouteCommentUrl(username, password, unit.Id, routeid, comment));
			PelravelError error = GetError(reply.Reply);
			return error;
		}

		/// <summary>
		/// Builds the routes URL.
		/// </summary>
		/// <returns>The routes URL.</returns>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		private static string BuildRoutesUrl(string username, string password) {
			return DOMAIN_NAME + string.Format(ROUTES_LIST, EscapeQueryValue(username), EscapeQueryValue(password));
		}

		/// <summary>
		/// routeid is an int and is formatted without escaping.
		/// </summary>
		private static string BuildRouteKMLUrl(string username, string password, int routeid) {
			return DOMAIN_NAME + string.Format(ROUTES_KML, EscapeQueryValue(username), EscapeQueryValue(password), routeid);
		}

		/// <summary>
		/// Gets the routes.
		/// </summary>
		/// <returns>The routes.</returns>
		/// <param name="resultList">Result list.</param>
		/// <param name="username">Username.</param>
		/// <param name="password">Password.</param>
		public static async Task GetRoutes(IList<Route> resultList, string username, string password) {

			// Follows the GetUnitList sequence: empty body, then server ErrorCode, then HTTP
			// status, then a fully materialised parse appended to resultList.
			HttpReply reply = await GetHTTPAsync(BuildRoutesUrl(username, password));

			if (string.IsNullOrWhiteSpace(reply.Reply)) {
				throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_EMPTYRESPONSE, "DaoRouteLog.GetRoutes empty response from server", null);
			}

			try {
				var errorcode = GetErrorCode(reply.Reply);
				if (errorcode != 0) {
					throw new Service.ResponseException((Service.ResponseExceptionCode)errorcode, "DaoRouteLog.GetRoutes Response contains XML error from server", null);
				}

				if (reply.StatusCode != HttpStatusCode.OK) {
					throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_HTTPSTATUSCODE, "DaoHTTP.GetRouteLog Server Responden with StatusCode != 200 (OK)", null);
				}

				foreach (var route in ParseRoutesXML(reply.Reply).ToList()) {
					resultList.Add(route);
				}
			} catch (Exception e) when (!(e is Service.ResponseException)) {
				throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_UNKNOWN, "DaoRouteLog.GetRoutes Response could not be read", e);
			}
		}

		/// <summary>
		/// Returns the raw body; turning it into lines is left to ParseKML. Unlike the list readers
		/// it does not check the HTTP status. GetErrorCode also runs outside any try here, so
		/// malformed XML raises the reader's own exception rather than a ResponseException.
		/// </summary>
		public static async Task<string> GetRouteKML(string username, string password, int routeid) {

			HttpReply reply = await GetHTTPAsync(BuildRouteKMLUrl(username, password, routeid));

			if (string.IsNullOrWhiteSpace(reply.Reply)) {
				throw new Service.ResponseException(Service.ResponseExceptionCode.ERROR_EMPTYRESPONSE, "DaoRouteLog.GetRouteKlm empty response from server", null);
			}

			var errorcode = GetErrorCode(reply.Reply);
			if (errorcode != 0) {
				throw new Service.ResponseException((Service.ResponseExceptionCode)errorcode, "DaoRouteLog.GetRouteKlm Response contains XML error from server", null);
			}

			return reply.Reply;
		}

		/// <summary>
		/// Lazy iterator: nothing runs, not even the empty check, until the caller starts
		/// enumerating, and malformed XML throws from MoveNext. MoveToContent puts the reader on
		/// the root and Read steps to its first child. Other elements are entered by Read, so Unit
		/// elements are found at any depth. ReadFrom consumes a matched Unit whole and leaves the
		/// reader on the following node, so that branch must not call Read again.
		/// </summary>
		private static IEnumerable<Unit> ParseUnitXML(string xmlcontent) {

			if (string.IsNullOrWhiteSpace(xmlcontent)) {
				yield break;
			}

			// DTDs are parsed, but with XmlResolver null no external DTD or entity is fetched.
			XmlReaderSettings readerSettings = new XmlReaderSettings {
				DtdProcessing = DtdProcessing.Parse,
				XmlResolver = null
			};

			XmlReader xmlreader = XmlReader.Create(new StringReader(xmlcontent), readerSettings);

			xmlreader.MoveToContent();
			xmlreader.Read();

			while (!xmlreader.EOF && xmlreader.ReadState == ReadState.Interactive) {

				// Name includes any namespace prefix, so only an unprefixed Unit element matches.
				if (xmlreader.NodeType == XmlNodeType.Element && (xmlreader.Name.Equals("Unit"))) {

					// XNode.ReadFrom metoden læser det element som XmlReader.NodeType = XmlNodeType.Element og deseden flytter den XmlReaderen frem til næste element.
					// Derfor skal man være opmærksom på "Unit" elementet som der læses ind i elementet indeholder ikke data.

					XElement elemUnit = XNode.ReadFrom(xmlreader) as XElement;

					if (null != elemUnit) {

						string noRawString = (string)elemUnit.Element("No");
						string descString = (string)elemUnit.Element("Desc");
						string DriverString = (string)elemUnit.Element("Driver");
						string DriverPhoneString = (string)elemUnit.Element("DriverPhone");
						string MarkerString = (string)elemUnit.Element("Marker");
						string IDString = (string)elemUnit.Element("ID");
						string PhoneNoString = (string)elemUnit.Element("PhoneNo");

						string controlcentral = (string)elemUnit.Element("Controlcentral");
						string drivernglog = (string)elemUnit.Element("DrivingLog");
						// Each flag is true only for the exact text "1". A missing element casts
						// to null and so gives false.
						bool hascontrolcentral = controlcentral == "1";
						bool hasdrivernglog = drivernglog == "1";

						int noInt;
						// int.MinValue marks a missing or non-numeric No. The parse uses the
						// current culture.
						if (!Int32.TryParse(noRawString, out noInt)) {
							noInt = int.MinValue;
						}

						var positionElement = elemUnit.Element("Position");
						var statusElement = elemUnit.Element("Status");

						// Each helper returns null when its element is absent, so Unit may receive
						// a null position or status.
						UnitPosition position = UnitPositionFromXElement(positionElement);
						Status status = StatusFromXElement(statusElement);

						Unit unit = new Unit(noInt, descString, DriverString, DriverPhoneString, MarkerString, IDString, PhoneNoString, position, status, hascontrolcentral, hasdrivernglog);

						yield return unit;
					}
				} else {
					xmlreader.Read();
				}
			}
		}

		/// <summary>
		/// Parses the routes XML.
		/// </summary>
		/// <returns>The routes XML.</returns>
		/// <param name="xmlcontent">Xmlcontent.</param>
		private static IEnumerable<Route> ParseRoutesXML(string xmlcontent) {

			// Uses the same lazy reader loop as ParseUnitXML and yields one Route per Route
			// element.
			if (string.IsNullOrWhiteSpace(xmlcontent)) {
				yield break;
			}

			XmlReader xmlreader = XmlReader.Create(new StringReader(xmlcontent), new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null });

			xmlreader.MoveToContent();
			xmlreader.Read();

			while (!xmlreader.EOF && xmlreader.ReadState == ReadState.Interactive) {

				if (xmlreader.NodeType == XmlNodeType.Element && xmlreader.Name.Equals("Route")) {

					// XNode.ReadFrom metoden læser det element som XmlReader.NodeType = XmlNodeType.Element og deseden flytter den XmlReaderen frem til næste element.
					// Derfor skal man være opmærksom på "Unit" elementet som der læses ind i elementet indeholder ikke data.

					XElement elemUnit = XNode.ReadFrom(xmlreader) as XElement;

					if (null != elemUnit) {

						string idRawString = (string)elemUnit.Element("ID");
						string nameString = (string)elemUnit.Element("Name");
						string timestamp = (string)elemUnit.Element("Timestamp");

						Int32 id;

						// A missing or non-numeric ID becomes 0.
						if (!Int32.TryParse(idRawString, out id)) {
							id = 0;
						}

						DateTime dtTimestamp;
						// The TryParse result is not checked; on failure dtTimestamp is
						// DateTime.MinValue. AssumeUniversal without AdjustToUniversal reads text
						// without an offset as UTC and returns it converted to local time, so
						// Timestamp has Kind Local.
						DateTime.TryParse(timestamp, Service.Instance.CultureInfo, DateTimeStyles.AssumeUniversal, out dtTimestamp);

						Route route = new Route { ID = id, Name = nameString, Timestamp = dtTimestamp };

						yield return route;
					}
				} else {
					xmlreader.Read();
				}
			}
		}

		/// <summary>
		/// Units the position from X element.
		/// </summary>
		/// <returns>The position from X element.</returns>
		/// <param name="elem">Position element</param>
		private static UnitPosition UnitPositionFromXElement(XElement elem) {

			// An absent Position element gives null rather than an object full of sentinel values.
			if (null == elem) {
				return null;
			}

			string country = (string)elem.Element("Country");
			string zip = (string)elem.Element("ZipCode");
			string city = (string)elem.Element("City");
			string suburb = (string)elem.Element("Suburb");
			string street = (string)elem.Element("Street");

			string latitudeString = (string)elem.Element("Lat");
			string longitudeString = (string)elem.Element("Lon");
			string timeString = (string)elem.Element("Time");
			string radiusString = (string)elem.Element("Radius");

			// da-DK uses a comma as decimal separator and a dot for thousands. NumberStyles.Float
			// allows no thousands separator, so "55,676" parses as 55.676, while "55.676" fails
			// and becomes double.MinValue.
			CultureInfo cInfo = new CultureInfo("da-DK");
			Double latitude;
			if (!Double.TryParse(latitudeString, NumberStyles.Float, cInfo, out latitude)) {
				latitude = double.MinValue;
			}

			Double longitude;
			if (!Double.TryParse(longitudeString, NumberStyles.Float, cInfo, out longitude)) {
				longitude = double.MinValue;
			}

			Int32 radius;
			// Radius uses int.MinValue as its not-available marker.
			if (!Int32.TryParse(radiusString, NumberStyles.Integer, cInfo, out radius)) {
				radius = int.MinValue;
			}

			// Time is handed on as raw text, without date parsing.
			return new UnitPosition(country, zip, city, suburb, street, latitude, longitude, timeString, radius);
		}

		/// <summary>
		/// Statuses from X element.
		/// </summary>
		/// <returns>The from X element.</returns>
		/// <param name="elem">Element.</param>
		private static Status StatusFromXElement(XElement elem) {

			if (null == elem) {
				return null;
			}

			string speedRawString = (string)elem.Element("Speed");
			string satRawString = (string)elem.Element("Sat");
			string headingRawString = (string)elem.Element("Heading");
			string heightRawString = (string)elem.Element("Height");

			string ignitionRawString = (string)elem.Element("Ignition");
			string tripRawString = (string)elem.Element("Trip");
			string batteryRawString = (string)elem.Element("Battery");
			string battProRawString = (string)elem.Element("BattPro");
			string switchInputRawString = (string)elem.Element("SW_Input1");

			// The same da-DK rules as UnitPositionFromXElement apply. Integers allow only
			// whitespace and a leading sign, and Battery needs a comma decimal such as "12,6".
			CultureInfo cInfo = new CultureInfo("da-DK");

			int speed;
			if (!Int32.TryParse(speedRawString, NumberStyles.Integer, cInfo, out speed)) {
				speed = int.MinValue;
			}

			int sats;
			if (!Int32.TryParse(satRawString, NumberStyles.Integer, cInfo, out sats)) {
				sats = int.MinValue;
			}

			int heading;
			if (!Int32.TryParse(headingRawString, NumberStyles.Integer, cInfo, out heading)) {
				heading = int.MinValue;
			}

			int height;
			if (!Int32.TryParse(heightRawString, NumberStyles.Integer, cInfo, out height)) {
				height = int.MinValue;
			}

			int trip;
			if (!Int32.TryParse(tripRawString, NumberStyles.Integer, cInfo, out trip)) {
				trip = int.MinValue;
			}

			int battPro;
			if (!Int32.TryParse(battProRawString, NumberStyles.Integer, cInfo, out battPro)) {
				// BattPro uses -1 as its missing marker, unlike the int.MinValue used for the
				// other integers here, so code reading Status must test each field against its own
				// sentinel.
				battPro = -1;
			}

			Double batteryvoltage;
			if (!Double.TryParse(batteryRawString, NumberStyles.Float, cInfo, out batteryvoltage)) {
				batteryvoltage = double.MinValue;
			}


			bool ignition;
			// Boolean.TryParse accepts only "true" or "false" text, in any letter case and with
			// surrounding whitespace. A numeric 1 or 0, or a missing element, therefore gives
			// false.
			if (!Boolean.TryParse(ignitionRawString, out ignition)) {
				ignition = false;
			}

			bool switchInput;
			if (!Boolean.TryParse(switchInputRawString, out switchInput)) {
				switchInput = false;
			}

			return new Status(speed, sats, heading, height, ignition, trip, batteryvoltage, battPro, switchInput);
		}

		/// <summary>
		/// Parses the unit log XML.
		/// </summary>
		/// <returns>The unit log XML.</returns>
		/// <param name="xmlcontent">Xmlcontent.</param>
		private static IEnumerable<LogRoute> ParseUnitLogXML(string xmlcontent) {

			// Also lazy, and it matches Route elements, the same element name ParseRoutesXML
			// reads, but it takes route-log fields from them.
			if (string.IsNullOrWhiteSpace(xmlcontent)) {
				yield break;
			}

			XmlReader xmlreader = XmlReader.Create(new StringReader(xmlcontent), new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null });

			xmlreader.MoveToContent();
			xmlreader.Read();

			while (!xmlreader.EOF && xmlreader.ReadState == ReadState.Interactive) {

				if (xmlreader.NodeType == XmlNodeType.Element && xmlreader.Name.Equals("Route")) {

					// XNode.ReadFrom metoden læser det element som XmlReader.NodeType = XmlNodeType.Element og deseden flytter den XmlReaderen frem til næste element.
					// Derfor skal man være opmærksom på "Unit" elementet som der læses ind i elementet indeholder ikke data.

					XElement elemUnit = XNode.ReadFrom(xmlreader) as XElement;

					if (null != elemUnit) {

						string noRawString = (string)elemUnit.Element("No");
						string routeIDRawString = (string)elemUnit.Element("RouteID");
						string tripmetersRawstring = (string)elemUnit.Element("TripMeters");
						string type = (string)elemUnit.Element("Type");
						string comment = (string)elemUnit.Element("Comment");
						string driver = (string)elemUnit.Element("Driver");

						// Start or Stop may be absent, and LocationFromXElement then returns null
						// for that end.
						var startElem = elemUnit.Element("Start");
						var stopElem = elemUnit.Element("Stop");

						Location start = LocationFromXElement(startElem);
						Location stop = LocationFromXElement(stopElem);

						// Only the exact, case-sensitive text "erhverv" gives BUSINESS. Any other
						// value, including a missing Type, gives PRIVATE.
						RemoteState remoteState = (type == "erhverv") ? RemoteState.BUSINESS : RemoteState.PRIVATE;

						int tripmeters;
						// TripMeters is parsed with the current culture, and -1 means missing or
						// non-numeric. No and RouteID are kept as text.
						if (!Int32.TryParse(tripmetersRawstring, out tripmeters)) {
							tripmeters = -1;
						}

						LogRoute route = new LogRoute(noRawString, routeIDRawString, tripmeters, remoteState, comment, driver, start, stop);

						yield return route;
					}
				} else {
					xmlreader.Read();
				}
			}
		}

		/// <summary>
		/// Locations from X element.
		/// </summary>
		/// <returns>The from X element.</returns>
		/// <param name="elem">Element.</param>
		private static Location LocationFromXElement(XElement elem) {

			if (null == elem) {
				return null;
			}

			// Element names are case-sensitive: this reads Zipcode, while UnitPositionFromXElement
			// reads ZipCode.
			string timeString = (string)elem.Element("Timestamp");
			string alias = (string)elem.Element("Alias");
			string street = (string)elem.Element("Street");
			string zipCode = (string)elem.Element("Zipcode");
			string city = (string)elem.Element("City");
			string latitudeString = (string)elem.Element("Lat");
			string longitudeString = (string)elem.Element("Lon");

			CultureInfo cInfo = new CultureInfo("da-DK");
			Double latitude;
			if (!Double.TryParse(latitudeString, NumberStyles.Float, cInfo, out latitude)) {
				latitude = double.MinValue;
			}

			Double longitude;
			if (!Double.TryParse(longitudeString, NumberStyles.Float, cInfo, out longitude)) {
				longitude = double.MinValue;
			}

			DateTime timestamp;
			// Dates are read with da-DK rules and no style flags, so text without an offset gives
			// Kind Unspecified. Missing or unparseable text gives DateTime.MinValue.
			if (!DateTime.TryParse(timeString, new CultureInfo("da-DK"), DateTimeStyles.None, out timestamp)) {
				timestamp = DateTime.MinValue;
			}

			return new Location(timestamp, alias, street, zipCode, city, latitude, longitude);
		}

		/// <summary>
		/// Errors the code.
		/// </summary>
		/// <returns>The code.</returns>
		/// <param name="xmlcontent">Xmlcontent.</param>
		private static int GetErrorCode(string xmlcontent) {

			// Expects a non-empty string, because XmlReader throws on empty input. Every caller
			// checks for an empty body first.
			string errorCodeRawString = "";

			XmlReader xmlreader = XmlReader.Create(new StringReader(xmlcontent), new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null });

			xmlreader.MoveToContent();
			xmlreader.Read();

			// Each element met is consumed whole by ReadFrom, so the loop never descends. Only
			// direct children of the root are examined, an ErrorCode nested deeper is not seen,
			// and with several ErrorCode children the last one wins.
			while (!xmlreader.EOF && xmlreader.ReadState == ReadState.Interactive) {

				switch (xmlreader.NodeType) {

					case XmlNodeType.Element:

						XElement currentElement = XNode.ReadFrom(xmlreader) as XElement;

						switch (currentElement.Name.LocalName) {
							case "ErrorCode":
								errorCodeRawString = currentElement.Value;
								break;
						}

						break;
					default:
						xmlreader.Read();
						break;
				}
			}

			int errorCode = 0;
			// On failure TryParse leaves errorCode at 0, so 0 stands both for no ErrorCode element
			// and for a non-integer value. Callers treat 0 as no error.
			Int32.TryParse(errorCodeRawString, out errorCode);
			return errorCode;
		}

		/// <summary>
		/// Gets the error.
		/// </summary>
		/// <returns>The error.</returns>
		/// <param name="xmlcontent">Xmlcontent.</param>
		private static PelravelError GetError(string xmlcontent) {

			string ErrorHeaderRawString = "";
			string ErrorCodeRawString = "";
			string ErrorTextRawString = "";

			// No reply (a timeout or no network) has no error element to read.
			if (string.IsNullOrWhiteSpace(xmlcontent)) {
				// This is the same -1 used below when ErrorCode is missing or not an integer. Code
				// alone cannot tell a lost reply from a reply without an error code; Header and
				// Text are empty strings here.
				return new PelravelError { Header = ErrorHeaderRawString, Code = -1, Text = ErrorTextRawString };
			}

			XmlReader xmlreader = XmlReader.Create(new StringReader(xmlcontent), new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null });

			xmlreader.MoveToContent();
			xmlreader.Read();

			// As in GetErrorCode, only direct children of the root are read, and a repeated
			// element overwrites the earlier value.
			while (!xmlreader.EOF && xmlreader.ReadState == ReadState.Interactive) {

				switch (xmlreader.NodeType) {

					case XmlNodeType.Element:

						XElement currentElement = XNode.ReadFrom(xmlreader) as XElement;

						switch (currentElement.Name.LocalName) {

							case "ErrorHeader":
								ErrorHeaderRawString = currentElement.Value;
								break;

							case "ErrorCode":
								ErrorCodeRawString = currentElement.Value;
								break;

							case "ErrorText":
								ErrorTextRawString = currentElement.Value;
								break;
						}

						break;
					default:
						xmlreader.Read();
						break;
				}
			}

			var error = new PelravelError();
			error.Header = ErrorHeaderRawString;
			error.Text = ErrorTextRawString;

			// -1 remains when no integer ErrorCode was found. Worked case: a root holding
			// ErrorCode 12 and ErrorText "x" yields Code 12, Text "x" and an empty Header.
			error.Code = -1;
			int code;
			if (int.TryParse(ErrorCodeRawString, out code)) {
				error.Code = code;
			}

			return error;
		}

		/// <summary>
		/// Gets the remote state response.
		/// </summary>
		/// <returns>The remote state response.</returns>
		/// <param name="xmlcontent">Xmlcontent.</param>
		public static RemoteStateResponse GetRemoteStateResponse(string xmlcontent) {

			// GetRemoteStatus calls this only after a non-failure status; given an empty string,
			// XmlReader throws. Properties stay null for absent elements.
			var response = new RemoteStateResponse();
			XmlReader xmlreader = XmlReader.Create(new StringReader(xmlcontent), new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null });

			xmlreader.MoveToContent();
			xmlreader.Read();

			// Only direct children of the root are read, as in GetErrorCode, and a repeated
			// element overwrites the earlier value.
			while (!xmlreader.EOF && xmlreader.ReadState == ReadState.Interactive) {

				switch (xmlreader.NodeType) {

					case XmlNodeType.Element:

						XElement currentElement = XNode.ReadFrom(xmlreader) as XElement;

						switch (currentElement.Name.LocalName) {
							case "UnitID":
								response.UnitID = currentElement.Value;
								break;
							case "DriverName":
								response.DriverName = currentElement.Value;
								break;
							case "UnitName":
								response.UnitName = currentElement.Value;
								break;
							case "Comment":
								response.Comment = currentElement.Value;
								break;
							case "SwitchState":
								response.SwitchState = currentElement.Value;
								break;
							case "SwitchText0":
								response.SwitchText0 = currentElement.Value;
								break;
							case "SwitchText1":
								response.SwitchText1 = currentElement.Value;
								break;
						}

						break;
					default:
						xmlreader.Read();
						break;
				}
			}

			return response;
		}

		/// <summary>
		/// Filled by GetError. Code -1 means no integer ErrorCode was found, and Header and Text
		/// are empty strings when their elements are missing.
		/// </summary>
		public class PelravelError {

			public string Header { get; set; }
			public int Code { get; set; }
			public string Text { get; set; }
		}

		public class RemoteStateResponse {

			public string UnitID { get; set; }
			public string DriverName { get; set; }
			public string UnitName { get; set; }
			public string Comment { get; set; }
			public string SwitchState { get; set; }
			public string SwitchText0 { get; set; }
			public string SwitchText1 { get; set; }

			public RemoteState State {
				get {
					// SwitchState "1" gives PRIVATE, which matches PRIVATE's integer value 1 used
					// when sending a state. Any other text, null included, reads as BUSINESS.
					return (SwitchState == "1") ? RemoteState.PRIVATE : RemoteState.BUSINESS;
				}
			}
		}

		/// <summary>
		/// Values are implicit: BUSINESS is 0 and PRIVATE is 1. These integers are sent to the
		/// server and agree with the SwitchState mapping, so member order must not change.
		/// </summary>
		public enum RemoteState {
			BUSINESS,
			PRIVATE
		}

		/// <summary>
		/// Adds one LinePart to route.Lines for each Placemark element, found at any depth.
		/// Existing lines are kept, so parsing the same KML twice into one Route doubles its parts.
		/// An empty string returns without touching the route, and a Placemark without Style gives
		/// a LinePart whose Style is null.
		/// </summary>
		public static void ParseKML(string xmlcontent, Route route) {

			if (string.IsNullOrWhiteSpace(xmlcontent)) {
				return;
			}

			XmlReaderSettings readerSettings = new XmlReaderSettings {
				DtdProcessing = DtdProcessing.Parse,
				XmlResolver = null
			};

			XmlReader xmlreader = XmlReader.Create(new StringReader(xmlcontent), readerSettings);

			xmlreader.MoveToContent();
			xmlreader.Read();

			while (!xmlreader.EOF && xmlreader.ReadState == ReadState.Interactive) {

				// Name is the qualified name, so Placemark must carry no prefix. Style and
				// LineString below are matched by LocalName, so their namespace does not matter.
				if (xmlreader.NodeType == XmlNodeType.Element && (xmlreader.Name.Equals("Placemark"))) {

					// XNode.ReadFrom metoden læser det element som XmlReader.NodeType = XmlNodeType.Element og deseden flytter den XmlReaderen frem til næste element.

					XElement elemUnit = XNode.ReadFrom(xmlreader) as XElement;

					if (null != elemUnit) {

						// Only direct children of the Placemark are searched.
						var styleElement = elemUnit.Elements().FirstOrDefault((e) => { return e.Name.LocalName == "Style"; });
						var linestringElement = elemUnit.Elements().FirstOrDefault((e) => { return e.Name.LocalName == "LineString"; });

						LineStyle ls = LineStyleFromXElement(styleElement);
						List<Position> position = LinePositionsFromXElement(linestringElement);

						var line = new LinePart(ls, position);
						route.Lines.Add(line);
					}
				} else {
					xmlreader.Read();
				}
			}
		}

		/// <summary>
		/// Returns an empty list, not null, when there is no LineString.
		/// </summary>
		private static List<Position> LinePositionsFromXElement(XElement elem) {

			List<Position> result = new List<Position>();

			if (null == elem) {
				return result;
			}

			// The coordinates child is looked up in the KML 2.1 namespace, and its tuples are
			// separated by whitespace.
			var coordinates = (string)elem.Element("{http://earth.google.com/kml/2.1}coordinates");

			// Line breaks are removed and the text is split on single spaces. Blank items from
			// repeated spaces fail the three-part test below and are skipped.
			foreach (var item in coordinates.Replace("\n", "").Replace("\r", "").Split(' ')) {
				var split = item.Split(',');

				double lat, lon, z;

				//39.64693089999999,54.6223035,0

				if (split.Length == 3 && double.TryParse(split[1], NumberStyles.Number, CultureInfo.InvariantCulture, out lat) &&

					double.TryParse(split[0], NumberStyles.Number, CultureInfo.InvariantCulture, out lon) && double.TryParse(split[2], NumberStyles.Number, CultureInfo.InvariantCulture, out z)) {
					// KML tuples are longitude,latitude,altitude, so split[1] is latitude and
					// split[0] longitude. For the sample above that gives latitude 54.6223035 and
					// longitude 39.6469. A tuple without altitude has two parts and is skipped,
					// and the parsed altitude is discarded.
					Position p = new Position(lat, lon);
					result.Add(p);
				}
			}

			return result;
		}

		/// <summary>
		/// Holds the points of one Placemark's LineString and the style to draw them with. Style
		/// may be null.
		/// </summary>
		public class LinePart {
			public List<Position> Positions { get; set; }
			public LineStyle Style { get; set; }

			public LinePart(LineStyle style, List<Position> lineposition) {
				Style = style;
				Positions = lineposition;
			}
		}




		/// <summary>
		/// Width is 1 when the KML gives none or gives a non-integer.
		/// </summary>
		public class LineStyle {
			public Color Color { get; set; }
			public int Width { get; set; }

			public LineStyle(Color color, int width) {
				Color = color;
				Width = width;
			}
		}

		/// <summary>
		/// Returns null when the Placemark has no Style element.
		/// </summary>
		private static LineStyle LineStyleFromXElement(XElement elem) {

			if (null == elem) {
				return null;
			}

			var linestylexelem = elem.Element("{http://earth.google.com/kml/2.1}LineStyle");
			// colorraw holds eight hex digits. For example, ff0000ff is rebuilt below as ffff0000,
			// which is opaque red.
			string colorraw = (string)linestylexelem.Element("{http://earth.google.com/kml/2.1}color");
			string widthraw = (string)linestylexelem.Element("{http://earth.google.com/kml/2.1}width");

			// KML writes the colour as aabbggrr; FromHex reads aarrggbb.
			Color c = Color.FromHex(colorraw.Substring(0, 2) + colorraw.Substring(6, 2) + colorraw.Substring(4, 2) + colorraw.Substring(2, 2));
			int width = 1;

			// A missing or non-numeric width gives 1. A fractional width such as 2.5 also fails
			// int parsing and falls back to 1.
			if (!int.TryParse(widthraw, out width)) {
				width = 1;
			}

			var linestyle = new LineStyle(c, width);
			return linestyle;
		}
	}
}
