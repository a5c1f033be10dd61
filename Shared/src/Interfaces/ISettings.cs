/*
 * Declares every colour getter of IColorScheme_deprecated, plus the status-bar selected and
 * deselected colours and the navigation-bar colour. It also declares read-only feature and
 * status-bar flags. It does not inherit from the older interfaces; it declares their members
 * again.
 */
namespace Shared.Interfaces
{
    public interface ISettings
    {
        Xamarin.Forms.Color GetButtonColor();
        Xamarin.Forms.Color GetButtonTextColor();
        Xamarin.Forms.Color GetHeaderBackgroundColor();
        Xamarin.Forms.Color GetTextColor();
        Xamarin.Forms.Color GetPageBackgroundColor();
        Xamarin.Forms.Color GetStatusBarBackgroundColor();
        Xamarin.Forms.Color GetStatusBarTextColor();
        Xamarin.Forms.Color GetStatusBarSelectedColor();
        Xamarin.Forms.Color GetStatusBarDeselectedColor();
        Xamarin.Forms.Color GetNavigationBarBackgroundColor();
        Xamarin.Forms.Color GetRemoteExtraBackgroundColor();
        Xamarin.Forms.Color GetRemoteExtraTextColor();
        Xamarin.Forms.Color GetRemoteBackgroundColor();
        Xamarin.Forms.Color GetRouteLogTextColor();
        Xamarin.Forms.Color GetRouteLogHeaderTextColor();

        /// <summary>
        /// IsControlCentralEnabled and IsRoutesEnabled take the place of the single flags in the
        /// two deprecated settings interfaces.
        /// </summary>
        bool IsDarkStatusBar { get; }
        bool IsControlCentralEnabled { get; }
        bool IsRoutesEnabled { get; }
        bool IsSearchEnabled { get; }
    }
}
