/*
 * Contract for a check that takes a major and minor version.
 */
namespace Shared.Interfaces
{
    public interface IDevice
    {
        bool CheckVersion(int major, int minor);
    }
}
