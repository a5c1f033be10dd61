/*
 * Contract to open navigation toward a point given as latitude and longitude.
 */
namespace Shared.Interfaces
{
    public interface IDeviceNavigation
    {
        void OpenNavigateTo(double lat, double lon);
    }
}
