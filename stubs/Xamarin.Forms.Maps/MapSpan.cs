// Stand-in for Xamarin.Forms.Maps.MapSpan (the Xamarin.Forms.Maps package is not served here).
using System;

namespace Xamarin.Forms.Maps
{
    public class MapSpan
    {
        // Kilometres along one degree of latitude (the earth's mean circumference / 360).
        const double KilometersPerDegree = 40030.0 / 360.0;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>
        /// A span reaching the radius on each side of the centre. A degree of longitude shrinks
        /// with the cosine of the latitude, so the longitude span widens away from the equator.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latitudeDegrees = 2 * radius.Kilometers / KilometersPerDegree;
            double longitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180.0);
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }
}
