// Stand-in for the tracking web API's data: users, units, trips and routes, read from data.xml.
// Times in the file are minutes before the server's start.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TrackingServer
{
    public class User
    {
        public string Name { get; set; }
        public string Password { get; set; }
        public string DriverName { get; set; }
        public string SwitchUnitId { get; set; }
        // 0 business, 1 private (Dao.RemoteState).
        public int SwitchState { get; set; }
        public string SwitchComment { get; set; }
        public string SwitchText0 { get; set; }
        public string SwitchText1 { get; set; }
        public List<Unit> Units { get; set; }
        public List<Route> Routes { get; set; }
    }

    public class Unit
    {
        public string Id { get; set; }
        public int No { get; set; }
        public string Desc { get; set; }
        public string Marker { get; set; }
        public string Driver { get; set; }
        public string DriverPhone { get; set; }
        public string PhoneNo { get; set; }
        public bool ControlCentral { get; set; }
        public bool DrivingLog { get; set; }
        public string Country { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Suburb { get; set; }
        public string Street { get; set; }
        // Null when the unit has no valid position.
        public double? Lat { get; set; }
        public double? Lon { get; set; }
        // UTC.
        public DateTime? Time { get; set; }
        public int Radius { get; set; }
        public int Speed { get; set; }
        public int Sat { get; set; }
        public int Heading { get; set; }
        public int Height { get; set; }
        public bool Ignition { get; set; }
        public int Trip { get; set; }
        public double Battery { get; set; }
        // -1 when the unit has no battery.
        public int BattPro { get; set; }
        public bool Input { get; set; }
        public List<Trip> Trips { get; set; }
    }

    public class Trip
    {
        public string RouteId { get; set; }
        public int Meters { get; set; }
        // "erhverv" (business) or "privat" (private).
        public string Type { get; set; }
        public string Comment { get; set; }
        public string Driver { get; set; }
        public Place Start { get; set; }
        public Place Stop { get; set; }
    }

    public class Place
    {
        // Local time; null for a trip still under way.
        public DateTime? Time { get; set; }
        public string Alias { get; set; }
        public string Street { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public double? Lat { get; set; }
        public double? Lon { get; set; }
    }

    public class Route
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Kml { get; set; }
    }

    public class Suspension
    {
        public string User { get; set; }
        public string UnitId { get; set; }
        public int Minutes { get; set; }
        public string Comment { get; set; }
        public DateTime Time { get; set; }
    }

    static class Data
    {
        public static List<User> Load(string file, DateTime now)
        {
            return XElement.Load(file).Elements("User").Select(e => {
                var sw = e.Element("Switch");
                return new User {
                    Name = (string)e.Attribute("name"),
                    Password = (string)e.Attribute("password"),
                    DriverName = (string)e.Attribute("driverName"),
                    SwitchUnitId = (string)sw.Attribute("unit"),
                    SwitchState = (int)sw.Attribute("state"),
                    SwitchComment = (string)sw.Attribute("comment"),
                    SwitchText0 = (string)sw.Attribute("text0"),
                    SwitchText1 = (string)sw.Attribute("text1"),
                    Units = e.Elements("Unit").Select(u => ReadUnit(u, now)).ToList(),
                    Routes = e.Elements("Route").Select(r => new Route {
                        Id = (int)r.Attribute("id"),
                        Name = (string)r.Attribute("name"),
                        Kml = r.Elements().First().ToString()
                    }).ToList()
                };
            }).ToList();
        }

        static Unit ReadUnit(XElement e, DateTime now)
        {
            var p = e.Element("Position");
            var s = e.Element("Status");
            return new Unit {
                Id = (string)e.Attribute("id"),
                No = (int)e.Attribute("no"),
                Desc = (string)e.Attribute("desc"),
                Marker = (string)e.Attribute("marker"),
                Driver = (string)e.Attribute("driver"),
                DriverPhone = (string)e.Attribute("driverPhone"),
                PhoneNo = (string)e.Attribute("phoneNo"),
                ControlCentral = (bool)e.Attribute("controlCentral"),
                DrivingLog = (bool)e.Attribute("drivingLog"),
                Country = (string)p.Attribute("country"),
                ZipCode = (string)p.Attribute("zip"),
                City = (string)p.Attribute("city"),
                Suburb = (string)p.Attribute("suburb"),
                Street = (string)p.Attribute("street"),
                Lat = (double?)p.Attribute("lat"),
                Lon = (double?)p.Attribute("lon"),
                Time = Ago(p, now)?.ToUniversalTime(),
                Radius = (int)p.Attribute("radius"),
                Speed = (int)s.Attribute("speed"),
                Sat = (int)s.Attribute("sat"),
                Heading = (int)s.Attribute("heading"),
                Height = (int)s.Attribute("height"),
                Ignition = (bool)s.Attribute("ignition"),
                Trip = (int)s.Attribute("trip"),
                Battery = (double)s.Attribute("battery"),
                BattPro = (int)s.Attribute("battPro"),
                Input = (bool)s.Attribute("input"),
                Trips = e.Elements("Trip").Select(t => new Trip {
                    RouteId = (string)t.Attribute("id"),
                    Meters = (int)t.Attribute("meters"),
                    Type = (string)t.Attribute("type"),
                    Comment = (string)t.Attribute("comment"),
                    Driver = (string)t.Attribute("driver"),
                    Start = ReadPlace(t.Element("Start"), now),
                    Stop = ReadPlace(t.Element("Stop"), now)
                }).ToList()
            };
        }

        static Place ReadPlace(XElement e, DateTime now)
        {
            return new Place {
                Time = Ago(e, now),
                Alias = (string)e.Attribute("alias"),
                Street = (string)e.Attribute("street"),
                Zip = (string)e.Attribute("zip"),
                City = (string)e.Attribute("city"),
                Lat = (double?)e.Attribute("lat"),
                Lon = (double?)e.Attribute("lon")
            };
        }

        static DateTime? Ago(XElement e, DateTime now)
        {
            var minutes = (double?)e.Attribute("minutesAgo");
            return minutes == null ? (DateTime?)null : now.AddMinutes(-minutes.Value);
        }
    }
}
