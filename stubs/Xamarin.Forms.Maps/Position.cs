// Stand-in for Xamarin.Forms.Maps.Position (the Xamarin.Forms.Maps package is not served here).
namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }
}
