/*
 * A trip log page that keeps its view model in a field, so the page can later show another unit
 * without being rebuilt.
 */
using Shared.Model;
using Shared.ViewModels;
using Xamarin.Forms;

namespace Shared.Pages
{
    public partial class RouteLogPage : ContentPage
    {
        private ViewModelRouteLog viewModelRouteLog;

        public RouteLogPage(ViewModelRouteLog viewModelRouteLog)
        {
            InitializeComponent();
            this.viewModelRouteLog = viewModelRouteLog;
            // The view model shows its action sheets through this delegate, so it is set before
            // the page can be tapped.
            viewModelRouteLog.ShowActionSheet = DisplayActionSheet;
            BindingContext = viewModelRouteLog;
        }

        /// <summary>
        /// Shows another unit's trips on the page built earlier.
        /// </summary>
        public void SetUnit(Unit unit)
        {
            viewModelRouteLog.SetUnit(unit);
        }
    }
}
