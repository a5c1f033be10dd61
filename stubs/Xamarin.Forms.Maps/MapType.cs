// Stand-in for Xamarin.Forms.Maps.MapType (the Xamarin.Forms.Maps package is not served here).
namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid
    }
}
