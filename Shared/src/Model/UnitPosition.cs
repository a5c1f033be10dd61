/*
 * Holds the last reported position and address of a unit, with its time received as a string.
 * Setting Time also parses it into GmtTime, reading the text with Danish culture rules and
 * converting it to local time; if parsing fails, GmtTime becomes DateTime.MinValue. Setters raise
 * their own name plus any derived name they affect, such as LocationString, Position or GmtTime.
 * Update copies another position through the setters and then raises "Updated", the one signal
 * Unit forwards.
 */
namespace Shared.Model
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using Xamarin.Forms.Maps;

    public class UnitPosition : INotifyPropertyChanged
    {
        private string country;
        public string Country { get => country; set { if (country != value) { country = value; OnPropertyChanged("Country"); OnPropertyChanged("LocationString");} } }
        private string zipcode;
        public string Zipcode { get => zipcode; set { if (zipcode != value) { zipcode = value; OnPropertyChanged("Zipcode"); OnPropertyChanged("LocationString"); } } }
        private string city;
        public string City { get => city; set { if (city != value) { city = value; OnPropertyChanged("City"); OnPropertyChanged("LocationString"); } } }
        private string suburb;
        public string Suburb { get => suburb; set { if (suburb != value) { suburb = value; OnPropertyChanged("Suburb"); } } }
        private string street;
        public string Street { get => street; set { if (street != value) { street = value; OnPropertyChanged("Street"); } } }
        private double lat;
        public double Lat { get => lat; set { if (lat != value) { lat = value; OnPropertyChanged("Lat"); OnPropertyChanged("Position"); } } }
        private double lon;
        public double Lon { get => lon; set { if (lon != value) { lon = value; OnPropertyChanged("Lon"); OnPropertyChanged("Position"); } } }
        private string time;
        /// <summary>
        /// ParseGmtTime runs before the events are raised, so handlers that read GmtTime see the
        /// new value.
        /// </summary>
        public string Time { get => time; set { if (time != value) { time = value; ParseGmtTime();  OnPropertyChanged("Time"); OnPropertyChanged("GmtTime"); } } }
        private DateTime gmttime;
        public DateTime GmtTime => gmttime;
        private int radius;
        public int Radius { get => radius; set { if (radius != value) { radius = value; OnPropertyChanged("Radius"); } } }

        /// <summary>
        /// "DK", "8000" and "Aarhus" give "DK-8000 Aarhus".
        /// </summary>
        public string LocationString => Country + "-" + Zipcode + " " + City;
        public Position Position
        {
            get
            {
                // A new Position struct is built from lat and lon on every read.
                return new Position(lat, lon);
            }
            set
            {
                // Writes the fields directly, raising only "Position" (not "Lat" or "Lon"), and
                // skips the equality check that the other setters use.
                lat = value.Latitude;
                lon = value.Longitude;
                OnPropertyChanged("Position");
            }
        }

        public UnitPosition(string country, string zipcode, string city, string suburb, string street, double lat, double lon, string time, int radius)
        {
            this.country = country;
            this.zipcode = zipcode;
            this.city = city;
            this.suburb = suburb;
            this.street = street;
            this.lat = lat;
            this.lon = lon;
            // Time is the only field set through its setter here, so GmtTime is parsed as the
            // object is built.
            this.Time = time;
            this.radius = radius;
        }
        private void ParseGmtTime ()
        {
            try
            {
                // The da-DK culture fixes how the text is read, with the day before the month and
                // Danish separators.
                gmttime = DateTime.Parse(time, new CultureInfo("da-DK"));
                // A string without an offset parses as Unspecified kind, which ToLocalTime treats
                // as UTC and shifts to the device's zone. A string with an offset is already local
                // and comes back unchanged.
                gmttime = gmttime.ToLocalTime();
            }
            catch (Exception)
            {
                // Any failure, including a null time string, leaves MinValue as the "unknown"
                // marker.
                gmttime = DateTime.MinValue;
            }            
        }
        internal void Update(UnitPosition unitPosition)
        {
            this.Country = unitPosition.Country;
            this.Zipcode = unitPosition.Zipcode;
            this.City = unitPosition.City;
            this.Suburb = unitPosition.Suburb;
            this.Street = unitPosition.Street;
            this.Lat = unitPosition.Lat;
            this.Lon = unitPosition.Lon;
            this.Time = unitPosition.Time;
            this.Radius = unitPosition.Radius;
            // "Updated" names no property. It marks that every field has been copied, and Unit
            // listens for exactly this name.
            OnPropertyChanged("Updated");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertystr)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertystr));
        }
    }
}
