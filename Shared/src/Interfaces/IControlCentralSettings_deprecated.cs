/*
 * Exposes one read-only flag, which ISettings.IsControlCentralEnabled matches.
 */
namespace Shared.Interfaces
{
    public interface IControlCentralSettings_deprecated
    {
        bool IsEnabled { get; }
    }
}
