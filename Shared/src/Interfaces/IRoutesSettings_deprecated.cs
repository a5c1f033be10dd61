/*
 * Exposes one read-only flag, which ISettings.IsRoutesEnabled matches.
 */
namespace Shared.Interfaces
{
    public interface IRoutesSettings_deprecated
    {
        bool IsEnabled { get; }
    }
}
