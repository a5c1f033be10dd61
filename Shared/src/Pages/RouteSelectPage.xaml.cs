/*
 * A route selection page that builds its XAML and binds it to the routes view model.
 */
using Shared.ViewModels;
using Xamarin.Forms;

namespace Shared.Pages
{
    public partial class RouteSelectPage : ContentPage
    {
        public RouteSelectPage(ViewModelRoutes viewModelRoutes)
        {
            InitializeComponent();
            BindingContext = viewModelRoutes;
        }
    }
}
