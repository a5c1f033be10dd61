/*
 * Supplies the Android build's fixed colour scheme and feature switches through the Xamarin.Forms
 * DependencyService. The assembly attribute registers the class, so shared code calling
 * DependencyService.Get<ISettings>() receives it. Every getter returns a constant. Four static
 * colours are shared, which keeps the buttons, status bar and navigation bar in the same dark
 * blue.
 */
using Shared.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Cyvilio.Droid.Settings))]
namespace Cyvilio.Droid
{
    /// <summary>
    /// The app's colours and feature switches: dark blue bars with white text over light pages
    /// with dark text.
    /// </summary>
    public class Settings : ISettings
    {
        /// <summary>
        /// These are static readonly, so each hex string is parsed once per process rather than on
        /// every getter call.
        /// </summary>
        private static readonly Color DarkBlue = Color.FromHex("#1F3A5F");
        private static readonly Color GreyBlue = Color.FromHex("#A9B8CC");
        private static readonly Color LightGrey = Color.FromHex("#E4E9F0");
        private static readonly Color DarkText = Color.FromHex("#333333");

        public Color GetButtonColor()
        {
            return DarkBlue;
        }

        public Color GetButtonTextColor()
        {
            return Color.White;
        }

        public Color GetHeaderBackgroundColor()
        {
            return LightGrey;
        }

        public Color GetTextColor()
        {
            return DarkText;
        }

        public Color GetPageBackgroundColor()
        {
            // This is the only colour built on each call instead of cached in a field, though the
            // result is the same every time.
            return Color.FromHex("#F5F7FA");
        }

        public Color GetStatusBarBackgroundColor()
        {
            return DarkBlue;
        }

        public Color GetStatusBarTextColor()
        {
            return Color.White;
        }

        public Color GetStatusBarSelectedColor()
        {
            return Color.White;
        }

        public Color GetStatusBarDeselectedColor()
        {
            return GreyBlue;
        }

        public Color GetNavigationBarBackgroundColor()
        {
            return DarkBlue;
        }

        public Color GetRemoteExtraBackgroundColor()
        {
            return LightGrey;
        }

        public Color GetRemoteExtraTextColor()
        {
            return DarkBlue;
        }

        public Color GetRemoteBackgroundColor()
        {
            return Color.White;
        }

        public Color GetRouteLogTextColor()
        {
            return DarkText;
        }

        public Color GetRouteLogHeaderTextColor()
        {
            return DarkBlue;
        }

        public bool IsDarkStatusBar => true;

        /// <summary>
        /// ViewModelUnitList reads this flag. When it is false, the control-centre action is left
        /// out of the unit menu, even for units whose HasControlCenter is true.
        /// </summary>
        public bool IsControlCentralEnabled => true;

        public bool IsRoutesEnabled => true;

        public bool IsSearchEnabled => false;
    }
}
