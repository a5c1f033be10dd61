/*
 * Holds the logged-in session as a lazily created singleton: the stored credentials, the
 * observable unit and route collections, and a one-minute timer that refreshes units. Every server
 * call goes through Dao with the stored username and password. Unit fetches report network
 * reachability and busy state through events marshalled to the main thread. Login replaces the
 * units and saves the credentials only after a successful fetch. The timer refresh merges new data
 * into existing Unit objects, while a forced refresh rebuilds the collection. A ten-second gap
 * since lastUpdated throttles both refresh paths.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Shared.Model;
using Shared.Daos;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Shared.Interfaces;
using System.Globalization;

namespace Shared.Services
{
    public class Service
    {
        private static string STORE_SETTINGS_USERNAME = "settings_username";
        private static string STORE_SETTINGS_PASSWORD = "settings_password";
        private static string STORE_SETTINGS_REMOTEMESSAGE = "settings_remotemessage";

        private static Service service = null; 
        public readonly Settings Settings;

        /// <summary>
        /// Taken while ForceUpdateUnitList rebuilds Units and while UpdateUnitList merges into it.
        /// </summary>
        private object UnitsLock = new object();
        public readonly ObservableCollection<Unit> Units;

        /// <summary>
        /// MinValue (zero ticks) means no fetch yet. UpdateUnitList stays idle until a login fetch
        /// or a forced refresh sets this value.
        /// </summary>
        private DateTime lastUpdated = DateTime.MinValue;

        public static Service Instance
        {
            get { return service ?? (service = new Service()); }
        }

        #region BackgroundWork -> TopBarManager

        //used to show the statusbar;
        public delegate void BackgroundWorkEvent(BackgroundWorkEventArgs args);
        /// <summary>
        /// Raised with true when a timer refresh starts and with false when it ends. The false is
        /// raised even when the refresh returns early.
        /// </summary>
        public event BackgroundWorkEvent BackgroundWork;

        public struct BackgroundWorkEventArgs
        {
            public bool BackgroundWorkRunning { get; private set; }
            public BackgroundWorkEventArgs(bool workrunning)
            {
                this.BackgroundWorkRunning = workrunning;
            }
        }

        void OnBackgroundWork(bool working)
        {
            if (BackgroundWork != null)
                Device.BeginInvokeOnMainThread(() => { BackgroundWork(new BackgroundWorkEventArgs(working)); });
        }
        #endregion

        #region NetworkAccess -> noInternetPopup
        //used to show there is no network connection

        public delegate void NetworkAccessEvent(NetworkAccessEventArgs args);
        /// <summary>
        /// Raised with true after each successful fetch through GetUnitList and with false when
        /// that fetch throws. Login uses GetUnitListThrows and raises neither.
        /// </summary>
        public event NetworkAccessEvent NetworkAccess;

        public struct NetworkAccessEventArgs
        {
            public bool HasNetworkAccess { get; private set; }
            public NetworkAccessEventArgs(bool hasnetwork)
            {
                this.HasNetworkAccess = hasnetwork;
            }
        }

        void OnNetworkAccess(bool networkaccess)
        {
            if (NetworkAccess != null)
                Device.BeginInvokeOnMainThread(() => { NetworkAccess(new NetworkAccessEventArgs(networkaccess)); });
        }
        #endregion

        #region response errors


        public enum ResponseExceptionCode
        {
            ERROR_LOGIN = 3,
            ERROR_NO_UNITS = 1000,
            ERROR_EMPTYRESPONSE = 9998,
            ERROR_TIMEOUT = 9999,
            ERROR_UNKNOWN = int.MaxValue,
            ERROR_HTTPSTATUSCODE = int.MinValue
        }
        public class ResponseException : Exception
        {
            public ResponseExceptionCode ExceptionCode { get; set; }
            public int HttpResponseCode { get; set; }
            public string ThrownErrorMessage { get; set; }
            public ResponseException(ResponseExceptionCode code, string message, Exception innerException) : base(message, innerException)
            {
                ExceptionCode = code;
            }
            public ResponseException(ResponseExceptionCode code, string message, Exception innerException, int httpResponseCode, string thrownErrorMessage) : base(message, innerException)
            {
                ExceptionCode = code;
                HttpResponseCode = httpResponseCode;
                ThrownErrorMessage = thrownErrorMessage;
            }
        }


        /// <summary>
        /// SetLoginInformation returns this instead of throwing. With no error, ErrorCode stays
        /// default(ResponseExceptionCode), which is 0 and not a named member.
        /// </summary>
        public struct ResponseResult
        {
            public ResponseResult(bool hasError, ResponseExceptionCode errorCode) : this()
            {
                HasError = hasError;
                ErrorCode = errorCode;
                HttpResponseCode = -1;
                ThrownErrorMessage = "";
            }
            public bool HasError { get; set; }
            public ResponseExceptionCode ErrorCode { get; set; }
            public int HttpResponseCode { get; internal set; }
            public string ThrownErrorMessage { get; internal set; }
        }
        #endregion

        private CultureInfo cultureinfo;

        private bool isTimerActive = false;

        private Service()
        {
            Units = new ObservableCollection<Unit>();
            Routes = new ObservableCollection<Route>();
            // Settings is a readonly field, so it can only be filled through out inside the
            // constructor.
            LoadSettings(out Settings);

            // The period is one minute, and each tick calls UpdateUnitList, whose login check and
            // ten-second throttle decide whether anything is fetched. The timer is only started by
            // StartBackgroundTimer.
            myTimer = new MyTimer(new TimeSpan(0, 1, 0), async () => { await UpdateUnitList(); });
        }

        /// <summary>
        /// Loads the routes at startup when the platform enables them. GetRoutes catches its own
        /// failures and returns false, and that result is not checked here.
        /// </summary>
        public async Task Init()
        {
            try
            {
                if (DependencyService.Get<ISettings>().IsRoutesEnabled)
                {
                    await GetRoutes();
                }
            }
            catch (Service.ResponseException e)
            {

            }
        }

        #region timer
        private async void RunTimer()
        {
        }
        private bool RunTimerTick()
        {
            Task.Run(async () =>
            {
                if (isTimerActive)
                {
                    await UpdateUnitList();
                }
                else
                    await Task.Delay(10000);
            }).ContinueWith((Task t) =>
            {
                Device.BeginInvokeOnMainThread(() => { RunTimer(); });
            });

            return false;
        }

        MyTimer myTimer;
        /// <summary>
        /// Starting runs UpdateUnitList once right away and then every minute.
        /// </summary>
        public void StartBackgroundTimer()
        {
            myTimer.Start();
        }

        public void StopBackgroundTimer()
        {
            myTimer.Stop();
        }
        #endregion

        #region settings
        /// <summary>
        /// Missing keys become empty strings, so a fresh install yields empty credentials and an
        /// empty message.
        /// </summary>
        private void LoadSettings(out Settings settings)
        {
            App app = (Application.Current as App);

            string username = app.Properties.ContainsKey(STORE_SETTINGS_USERNAME) ? app.Properties[STORE_SETTINGS_USERNAME].ToString() : "";
            string password = app.Properties.ContainsKey(STORE_SETTINGS_PASSWORD) ? app.Properties[STORE_SETTINGS_PASSWORD].ToString() : "";
            string remotemessage = app.Properties.ContainsKey(STORE_SETTINGS_REMOTEMESSAGE) ? app.Properties[STORE_SETTINGS_REMOTEMESSAGE].ToString() : "";

            settings = new Settings(username, password, remotemessage);
        }
 
        /// <summary>
        /// Validates the credentials by fetching units with them. They are stored and persisted
        /// only after the fetch succeeds, so a rejected login leaves the saved login untouched.
        /// Routes are reloaded too when they are enabled.
        /// </summary>
        public async Task<ResponseResult> SetLoginInformation(string username, string password)
        {
            ResponseResult result = new ResponseResult(false, default(ResponseExceptionCode));

            // Cleared up front so units of a previous login never mix with the new ones.
            Units.Clear();
            try
            {
                await GetUnitListThrows(Units, username, password);
                Settings.SetLogin(username, password);
                SaveSettings(Settings);

                if (DependencyService.Get<ISettings>().IsRoutesEnabled)
                {
                    Routes.Clear();
                    await GetRoutes();
                }
            }
            catch (ResponseException e)
            {
                // The exception's details are copied into the result. Route failures are absorbed
                // inside GetRoutes and never reach this handler.
                result.HasError = true;
                result.ErrorCode = e.ExceptionCode;
                result.HttpResponseCode = e.HttpResponseCode;
                result.ThrownErrorMessage = e.ThrownErrorMessage;
            }

            // Runs on success and on failure alike, so listeners redraw after a cleared list too.
            // A successful fetch has already raised it once.
            FireUnitsUpdated();

            return result;
        }
        #endregion

        #region units & updating
        public bool IsUnitsEmpty { get { return Units.Count == 0; } }
        /// <summary>
        /// Invoked with false on the main thread. The setter is internal, so only this assembly
        /// assigns the listener.
        /// </summary>
        public Action<bool> UnitsUpdated { get; internal set; }
        void FireUnitsUpdated()
        {
            if (UnitsUpdated != null)
                Device.BeginInvokeOnMainThread(() => { UnitsUpdated(false); });

        }

        /// <summary>
        /// Turns a ResponseException into false so the timer and forced refreshes can branch on
        /// success. The overload below has already reported the network loss before rethrowing.
        /// </summary>
        async Task<bool> GetUnitList(IList<Unit> units)
        {
            try
            {
                await GetUnitList(units, Settings.Username, Settings.Password);
                return true;
            }
            catch (ResponseException)
            {
                return false;
            }
        }

        async Task GetUnitList(IList<Unit> units, string username, string password)
        {
            try
            {
                await Dao.GetUnitList(units, username, password);
                // Set only on success, so a failed timer fetch does not delay the next attempt.
                lastUpdated = DateTime.Now;
                FireUnitsUpdated();
                OnNetworkAccess(true);
            }
            catch (ResponseException)
            {
                OnNetworkAccess(false);
                throw;
            }
        }

        async Task GetUnitListThrows(IList<Unit> units, string username, string password)
        {
            try
            {
                // Unlike GetUnitList, this raises no NetworkAccess event, so a rejected login does
                // not show the no-network state.
                await Dao.GetUnitList(units, username, password);
                lastUpdated = DateTime.Now;
                FireUnitsUpdated();
            }
            catch (ResponseException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Rebuilds Units from a fresh fetch unless the last update was under ten seconds ago, and
        /// overrideCallTimeLimit skips that check. The fetch fills a temporary list, so Units is
        /// replaced in one step on the main thread, where bound views expect changes.
        /// </summary>
        public void ForceUpdateUnitList(bool overrideCallTimeLimit = false)
        {
            Task t = new Task(async () =>
            {
                // Example: with the last update 8 s ago and no override, nothing runs; with the
                // last update 12 s ago, it fetches.
                if (DateTime.Now - lastUpdated > TimeSpan.FromSeconds(10) || overrideCallTimeLimit)
                {
                    try
                    {

                        List<Unit> tmp = new List<Unit>();
                        bool updated = await GetUnitList(tmp);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // A failed reload keeps the units shown; the refresh still ends.
                            if (updated)
                                lock (UnitsLock)
                                {
                                    Units.Clear();
                                    foreach (Unit unit in tmp)
                                        Units.Add(unit);
                                }


                            OnUnitsListRecreatedUpdated?.Invoke(this, new EventArgs());
                        });


                    }
                    catch (ResponseException e)
                    {

                    }
                    // Set even after a failed fetch, so a forced refresh also holds off the next
                    // timer refresh for ten seconds.
                    lastUpdated = DateTime.Now;
                }
            });
            t.Start();
            Task.WaitAll(t);
        }

        /// <summary>
        /// This is the timer callback. It merges fresh data into the existing Unit objects instead
        /// of replacing them, so bound items update in place. Units that are new on the server are
        /// not added, and units that were removed are not dropped.
        /// </summary>
        public async Task UpdateUnitList()
        {
            try
            {
                // No refresh happens before login or before the first fetch, and zero ticks marks
                // DateTime.MinValue.
                if (Settings.IsLoggedIn == false || lastUpdated.Ticks == 0)
                    return;

                if (DateTime.Now - lastUpdated > TimeSpan.FromSeconds(10))
                {
                    OnBackgroundWork(true);

                    ObservableCollection<Unit> tmp = new ObservableCollection<Unit>();
                    if (await GetUnitList(tmp))
                    {
                        lock (UnitsLock)
                            foreach (Unit unit in tmp)
                            {
                                // Matching is by Id; if Units holds duplicates, only the first
                                // match is updated.
                                Unit[] selection = Units.Where((u) => u.Id == unit.Id).ToArray();
                                if (selection.Length > 0)
                                    selection[0].Update(unit);
                            }

                        lastUpdated = DateTime.Now;
                    }
                }
            }
            catch (ResponseException e)
            {
            }
            finally
            {
                OnBackgroundWork(false);
            }
        }

        /// <summary>
        /// A public delegate field rather than an event, raised on the main thread after each
        /// forced refresh that passed the throttle.
        /// </summary>
        public EventHandler OnUnitsListRecreatedUpdated;
        #endregion

        #region routelog
        /// <summary>
        /// Fetches logged routes for one unit within the given time window. Dao errors are not
        /// caught here and reach the caller.
        /// </summary>
        public async Task<List<LogRoute>> GetRoutes(Unit unit, DateTime starttime, DateTime endtime)
        {
            List<LogRoute> lst = new List<LogRoute>();
            await Dao.GetRouteLog(lst, Settings.Username, Settings.Password, unit.Id, starttime, endtime);
            return lst;
        }
        #endregion

        #region route
        public ObservableCollection<Route> Routes
        {
            get;
            set;
        }

        /// <summary>
        /// Merges server routes into Routes by ID. Known routes get the new Name and Timestamp and
        /// keep their object identity and any cached KML, while new routes are appended. Routes
        /// missing on the server are kept, and any exception yields false.
        /// </summary>
        public async Task<bool> GetRoutes()
        {
            List<Route> routes = new List<Route>();

            try
            {
                await Dao.GetRoutes(routes, Settings.Username, Settings.Password);

                foreach (Route route in routes)
                {
                    Route r = Routes.FirstOrDefault((rr) => rr.ID == route.ID);
                    if (r != null)
                    {
                        r.Name = route.Name;
                        r.Timestamp = route.Timestamp;
                    }
                    else
                        Routes.Add(route);
                }
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// KML is downloaded at most once per successful fetch, and a cached value is returned
        /// without a server call.
        /// </summary>
        public async Task<string> GetKML(Route route)
        {
            if (route.KML == null)
            {
                try
                {
                    route.KML = await Dao.GetRouteKML(Settings.Username, Settings.Password, route.ID);
                }
                catch (Exception e)
                {
                    // KML stays unset, so the route is fetched again the next time it is chosen.
                }
            }
            return route.KML;
        }
        #endregion

        public CultureInfo CultureInfo
        {
            // Resolved once from the platform and cached for the lifetime of the singleton, so
            // later locale changes are not picked up.
            get { return cultureinfo != null ? cultureinfo : (cultureinfo = DependencyService.Get<ILocalize>().GetCurrentCultureInfo()); }
        }

        internal bool CheckPassword(string text)
        {
            return Settings.Password == text;
        }

        /// <summary>
        /// Sends the current culture's two-letter code, for example "da" under a Danish culture.
        /// </summary>
        public Task<Dao.PelravelError> SendControlCentralSuspendMessage(Unit unit, string message, int minutes)
        {
            return Dao.SendControlCentralSuspendMessage(Settings.Username, Settings.Password, unit, message, minutes, CultureInfo.TwoLetterISOLanguageName);
        }

        private void SaveSettings(Settings settings)
        {
            App app = (Application.Current as App);

            app.Properties[STORE_SETTINGS_USERNAME] = settings.Username;
            app.Properties[STORE_SETTINGS_PASSWORD] = settings.Password;
            app.Properties[STORE_SETTINGS_REMOTEMESSAGE] = settings.RemoteMessage;

            // The save task is not awaited, so callers continue before the properties are written.
            app.SavePropertiesAsync();
        }

        public async Task<Dao.PelravelError> SetRemoteStatus(Unit unit, string message, Dao.RemoteState state, string language = "da")
        {
            // The message is stored in settings before the server call, so it is saved even if
            // that call fails.
            this.Settings.RemoteMessage = message;
            SaveSettings(this.Settings);
            return await Dao.SetRemoteStatus(Settings.Username, Settings.Password, unit, message, state, CultureInfo.TwoLetterISOLanguageName);
        }
        
   
       
        /// <summary>
        /// Unlike the message calls, this sends no language code.
        /// </summary>
        public Task<Dao.PelravelError> SetRouteState(Unit unit, string routeId, Dao.RemoteState state)
        {
            return Dao.SetRouteState(Settings.Username, Settings.Password, unit, routeId, state);
        }

        public Task<Dao.PelravelError> SetRouteComment(Unit unit, string routeId, string text)
        {
            return Dao.SetRouteComment(Settings.Username, Settings.Password, unit, routeId, text);
        }

        public async Task<Dao.RemoteStateResponse> GetRemoteStatus()
        {
            return await Dao.GetRemoteStatus(Settings.Username, Settings.Password, CultureInfo.TwoLetterISOLanguageName);
        }
    }

    
}
