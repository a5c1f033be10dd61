/*
 * Holds one logged trip, made of two endpoint Location objects plus distance, state, comment and
 * driver, and turns them into display strings. LogRoute raises PropertyChanged only for State and
 * Comment; every other LogRoute property is a plain auto-property with no notification. Location
 * raises PropertyChanged for each stored field, but not for the derived Time, LongAddress or
 * HasAlias values. A default(DateTime) timestamp stands for "no time": Time and Duration show
 * "--:--" and LongAddress returns a single space. The derived getters read StartLocation and
 * EndLocation without null checks, so both must be set before any of them is read.
 */
namespace Shared.Model
{
    using Daos;
    using System;
    using System.Runtime.CompilerServices;

    public class LogRoute : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied into a local before the null test, so a subscriber removed between
        /// the test and the call cannot cause a null invocation. CallerMemberName fills in the name
        /// of the calling property.
        /// </summary>
        private void FirePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// These auto-properties raise no PropertyChanged, so a binding to them does not refresh
        /// when they are reassigned.
        /// </summary>
        public string No { get; set; }
        public string RouteId { get; set; }
        public int TripMeters { get; set; }
        public Location StartLocation { get; set; }
        public Location EndLocation { get; set; }

        private Dao.RemoteState state;
        public Dao.RemoteState State
        {
            get => state;
            set
            {
                // Notification is raised only on a real change; assigning the current value is a
                // no-op.
                if(state != value)
                {
                    state = value;
                    FirePropertyChanged();
                }
            }
        }
        private string comment;
        public string Comment
        {
            get => comment;
            set
            {
                if(comment != value)
                {
                    comment = value;
                    FirePropertyChanged();
                }
            }
        }

        public string Driver { get; set; }

        /// <summary>
        /// StartTime and EndTime pass through Location.Time, so an unset timestamp shows as "--:--"
        /// here too.
        /// </summary>
        public string StartTime => this.StartLocation.Time;
        public string EndTime =>this.EndLocation.Time;
        public string Duration
        {
            get
            {
                // Only the end timestamp is tested for the default value; the start timestamp is
                // used as is.
                if(EndLocation.Timestamp == default(DateTime))
                    return "--:--";
                var t = EndLocation.Timestamp - StartLocation.Timestamp;
                // Uses the Hours and Minutes parts of the TimeSpan, not its totals, so whole days
                // are dropped. For example, 08:10 to 09:45 gives 1 h 35 m and "(01:35)", while a
                // span of 26 h 5 m also gives "(02:05)".
                return  $"({String.Format("{0:00}:{1:00}", t.Hours, t.Minutes)})";
            }
        }
        /// <summary>
        /// True only for the BUSINESS state; any other state counts as not business.
        /// </summary>
        public bool IsBusiness => State == Dao.RemoteState.BUSINESS; 
        /// <summary>
        /// Divides by 1000.0 and then truncates toward zero, so 12999 m gives 12, not 13.
        /// </summary>
        public int TripKM => (int)(this.TripMeters / 1000.0);
        public string FullDate
        {
            get
            {
                // The "D" long-date pattern follows the current culture, so the text changes with
                // the device language.
                return this.StartLocation.Timestamp.ToString("D");
            }
        }
        public string ShortDate
        {
            get
            {
                // Fixed year-month-day pattern, independent of culture, which sorts correctly as
                // text.
                return this.StartLocation.Timestamp.ToString("yyyy-MM-dd");
            }
        }
        /// <summary>
        /// State and Comment are assigned through their setters, but no handler can be attached
        /// yet, so no event reaches anyone during construction.
        /// </summary>
        public LogRoute(string no, string routeid, int tripmeters, Dao.RemoteState state, string comment, string driver, Location start, Location stop)
        {
            this.No = no;
            this.RouteId = routeid;
            this.TripMeters = tripmeters;
            this.State = state;
            this.Comment = comment;
            this.Driver = driver;
            this.StartLocation = start;
            this.EndLocation = stop;
        }
    }

    /// <summary>
    /// An endpoint of a trip: a timestamp, an optional alias, a postal address and coordinates.
    /// Each stored field raises its own change notification.
    /// </summary>
    public class Location : System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void FirePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// default(DateTime) marks an unknown time and is tested by LongAddress and Time.
        /// </summary>
        private DateTime timestamp;
		public DateTime Timestamp
        {
            get => timestamp;
            set
            {
                if(timestamp != value)
                {
                    timestamp = value;
                    FirePropertyChanged();
                }
                
            }
        }

        private string alias;
        public string Alias
        {
            get => alias;
            set
            {
                if(alias != value)
                {
                    alias = value;
                    FirePropertyChanged();
                }
                
            }
        }

        private string street;
        public string Street
        {
            get => street;
            set
            {
                if(street != value)
                {
                    street = value;
                    FirePropertyChanged();
                }
            }
        }

        private string zipcode;
        public string ZipCode
        {
            get => zipcode;
            set
            {
                if(zipcode != value)
                {
                    zipcode = value;
                    FirePropertyChanged();
                }
                
            }
        }

        private string city;
        public string City
        {
            get => city;
            set
            {
                if(city != value)
                {
                    city = value;
                    FirePropertyChanged();
                }
                
            }
        }

        private double lat;
        public double Lat
        {
            get => lat;
            set
            {
                if(lat != value)
                {
                    lat = value;
                    FirePropertyChanged();
                }
                
            }
        }

        private double lon;
        public double Lon
        {
            get => lon;
            set
            {
                if(lon != value)
                {
                    lon = value;
                    FirePropertyChanged();
                }
                
            }
        }

        public string LongAddress
        {
            get
            {
                // && binds tighter than ||, so " " is returned when the timestamp is unset, or
                // when street, zip code and city are all blank. Any other case concatenates all
                // three, so a null Street with "8000" and "Aarhus" gives ", 8000 Aarhus".
                if(this.Timestamp == default(DateTime) ||
                   string.IsNullOrWhiteSpace(this.Street) && string.IsNullOrWhiteSpace(this.ZipCode) && string.IsNullOrWhiteSpace(this.City)
                )
                    return " ";
                else
                    return this.Street + ", " + this.ZipCode + " " + this.City;
            }
        }
        /// <summary>
        /// Whitespace-only aliases count as no alias; HasNotAlias is always the exact negation.
        /// </summary>
        public bool HasAlias => !string.IsNullOrWhiteSpace(Alias);
        public bool HasNotAlias => !this.HasAlias;

        /// <summary>
        /// 24-hour "HH:mm" text, or "--:--" when the timestamp is unset.
        /// </summary>
        public string Time => Timestamp==default(DateTime) ? "--:--" : Timestamp.ToString("HH:mm");
        /// <summary>
        /// Every value goes through its setter. With no subscribers yet, only the fields are
        /// written.
        /// </summary>
        public Location(DateTime timestamp, string alias, string street, string zipcode, string city, double lat, double lon)
        {
            this.Timestamp = timestamp;
            this.Alias = alias;
            this.Street = street;
            this.ZipCode = zipcode;
            this.City = city;
            this.Lat = lat;
            this.Lon = lon;
        }
	}
}
