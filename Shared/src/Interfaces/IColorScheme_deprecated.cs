/*
 * Contract for a colour scheme: each getter returns one Xamarin.Forms.Color for a UI part, such as
 * buttons, headers, pages, the status bar, the remote views and the route log. ISettings declares
 * the same twelve getters.
 */
namespace Shared.Interfaces
{
    public interface IColorScheme_deprecated
    {
        Xamarin.Forms.Color GetButtonColor();
        Xamarin.Forms.Color GetButtonTextColor();
        Xamarin.Forms.Color GetHeaderBackgroundColor();
        Xamarin.Forms.Color GetTextColor();
        Xamarin.Forms.Color GetPageBackgroundColor();
        Xamarin.Forms.Color GetStatusBarBackgroundColor();
        Xamarin.Forms.Color GetStatusBarTextColor();
        Xamarin.Forms.Color GetRemoteExtraBackgroundColor();
        Xamarin.Forms.Color GetRemoteExtraTextColor();
        Xamarin.Forms.Color GetRemoteBackgroundColor();
        Xamarin.Forms.Color GetRouteLogTextColor();
        Xamarin.Forms.Color GetRouteLogHeaderTextColor();
    }
}
