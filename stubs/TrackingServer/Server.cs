// Stand-in for the tracking web API (/gps/api.aspx) that Shared.Daos.Dao calls. Answers every
// query Dao builds on 127.0.0.1 in the XML Dao parses, from data.xml, and keeps what it is sent
// in memory for the rest of its run.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace TrackingServer
{
    public class Server
    {
        static readonly CultureInfo Danish = new CultureInfo("da-DK");

        HttpListener listener;

        public int Port { get; private set; }
        public List<User> Users { get; private set; }
        public List<Suspension> Suspensions { get; } = new List<Suspension>();

        public static Server Start(int port, string dataFile = null)
        {
            var now = DateTime.Now;
            now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            var server = new Server {
                Port = port,
                Users = Data.Load(dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "data.xml"), now)
            };
            server.listener = new HttpListener();
            server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.listener.Start();
            new Thread(server.Run) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            listener.Close();
        }

        void Run()
        {
            while (true) {
                HttpListenerContext context;
                try {
                    context = listener.GetContext();
                } catch (Exception) {
                    return;
                }
                var response = context.Response;
                try {
                    try {
                        if (context.Request.Url.AbsolutePath != "/gps/api.aspx") {
                            response.StatusCode = 404;
                        } else {
                            string answer;
                            lock (this) {
                                answer = Answer(context.Request.QueryString);
                            }
                            var bytes = Encoding.UTF8.GetBytes(answer);
                            response.ContentType = "text/xml; charset=utf-8";
                            response.OutputStream.Write(bytes, 0, bytes.Length);
                        }
                    } catch (Exception e) when (listener.IsListening) {
                        Console.Error.WriteLine(e);
                        response.StatusCode = 500;
                    }
                    response.Close();
                } catch (Exception) {
                    // Stop, or the client, closed the connection under this request: nothing is left to answer.
                    if (!listener.IsListening) {
                        return;
                    }
                }
            }
        }

        string Answer(NameValueCollection q)
        {
            var user = Users.FirstOrDefault(u => u.Name == q["user"] && u.Password == q["pass"]);
            if (user == null) {
                return Error(3, "Forkert brugernavn eller adgangskode");
            }

            if (q["listall"] == "true") {
                return Result(user.Units.Select(UnitXml));
            }
            if (q["reg"] == "get_switch_state") {
                return Result(El("UnitID", user.SwitchUnitId), El("DriverName", user.DriverName),
                    El("UnitName", user.Units.FirstOrDefault(u => u.Id == user.SwitchUnitId)?.Desc),
                    El("Comment", user.SwitchComment), El("SwitchState", user.SwitchState),
                    El("SwitchText0", user.SwitchText0), El("SwitchText1", user.SwitchText1));
            }
            if (q["routes"] == "true") {
                if (q["routeid"] == null) {
                    return Result(user.Routes.Select(r => new XElement("Route", El("ID", r.Id), El("Name", r.Name))));
                }
                var route = user.Routes.FirstOrDefault(r => r.Id.ToString() == q["routeid"]);
                return route == null ? Error(5, "Ukendt rute") : route.Kml;
            }

            // The remaining queries name one of the user's units.
            var unit = user.Units.FirstOrDefault(u => u.Id == q["unit"]);
            if (unit == null) {
                return Error(4, "Ukendt enhed");
            }
            switch (q["reg"] ?? q["com"]) {
                case "set_switch_state":
                    // Business and private are kept in the driving log, so a unit without one
                    // can't be switched.
                    if (!unit.DrivingLog) {
                        return Error(6, "Enheden har ingen kørebog");
                    }
                    user.SwitchUnitId = unit.Id;
                    user.SwitchState = int.Parse(q["state"]);
                    user.SwitchComment = q["comment"];
                    return Error(0, "");
                case "cc_suspend":
                    Suspensions.Add(new Suspension { User = user.Name, UnitId = unit.Id, Minutes = int.Parse(q["minutes"]), Comment = q["comment"], Time = DateTime.Now });
                    return Error(0, "");
                case "routes":
                    // begin and end are the user's days, as the trips' local times have them, both included.
                    var begin = DateTime.ParseExact(q["begin"], "yyyyMMdd", CultureInfo.InvariantCulture);
                    var end = DateTime.ParseExact(q["end"], "yyyyMMdd", CultureInfo.InvariantCulture);
                    var trips = unit.Trips.Where(t => t.Start.Time.Value.Date >= begin && t.Start.Time.Value.Date <= end)
                        .OrderBy(t => t.Start.Time).ToList();
                    return Result(trips.Select((t, i) => new XElement("Route", El("No", i + 1), El("RouteID", t.RouteId), El("TripMeters", t.Meters),
                        El("Type", t.Type), El("Comment", t.Comment), El("Driver", t.Driver), PlaceXml("Start", t.Start), PlaceXml("Stop", t.Stop))));
                case "setroutetype":
                case "setroutecomment":
                    var trip = unit.Trips.FirstOrDefault(t => t.RouteId == q["routeid"]);
                    if (trip == null) {
                        return Error(5, "Ukendt tur");
                    }
                    if (q["com"] == "setroutetype") {
                        trip.Type = q["type"] == "0" ? "erhverv" : "privat";
                    } else {
                        trip.Comment = q["comment"];
                    }
                    return Error(0, "");
            }
            return Error(2, "Ukendt forespørgsel");
        }

        static XElement UnitXml(Unit u)
        {
            return new XElement("Unit", El("No", u.No), El("ID", u.Id), El("Desc", u.Desc), El("Marker", u.Marker), El("Driver", u.Driver),
                El("DriverPhone", u.DriverPhone), El("PhoneNo", u.PhoneNo), El("Controlcentral", u.ControlCentral ? 1 : 0), El("DrivingLog", u.DrivingLog ? 1 : 0),
                new XElement("Position", El("Country", u.Country), El("ZipCode", u.ZipCode), El("City", u.City), El("Suburb", u.Suburb), El("Street", u.Street),
                    El("Lat", u.Lat), El("Lon", u.Lon), El("Time", u.Time), El("Radius", u.Radius)),
                new XElement("Status", El("Speed", u.Speed), El("Sat", u.Sat), El("Heading", u.Heading), El("Height", u.Height), El("Ignition", u.Ignition),
                    El("Trip", u.Trip), El("Battery", u.Battery), El("BattPro", u.BattPro), El("SW_Input1", u.Input)));
        }

        static XElement PlaceXml(string name, Place p)
        {
            return new XElement(name, El("Timestamp", p.Time), El("Alias", p.Alias), El("Street", p.Street), El("Zipcode", p.Zip), El("City", p.City),
                El("Lat", p.Lat), El("Lon", p.Lon));
        }

        // Numbers and times in Danish culture, booleans as true/false; no element for a null value.
        static XElement El(string name, object value)
        {
            if (value == null) {
                return null;
            }
            var text = value is bool b ? (b ? "true" : "false") : value is IFormattable f ? f.ToString(null, Danish) : value.ToString();
            return new XElement(name, text);
        }

        static string Result(params object[] children)
        {
            return new XElement("Result", children).ToString();
        }

        static string Error(int code, string text)
        {
            return Result(El("ErrorHeader", code == 0 ? "OK" : "Fejl"), El("ErrorCode", code), El("ErrorText", text));
        }
    }
}
