/*
 * Converts a Xamarin.Forms.Maps Position into the Android maps LatLng type as an extension method,
 * copying latitude and longitude unchanged.
 */
using Android.Gms.Maps.Model;
using Xamarin.Forms.Maps;

namespace Pelravel.Droid.Helpers
{
    static class PositionHelper
    {
        /// <summary>
        /// Android.Gms.Maps.Model.LatLng
        /// </summary>
        /// <returns>The lat lng.</returns>
        /// <param name="position">Position.</param>
        public static LatLng ToLatLng(this Position position)
        {
            return new LatLng(position.Latitude, position.Longitude);
        }
    }
}
