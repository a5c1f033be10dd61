/*
 * A login page shell that builds its XAML and binds it to the given view model.
 */
using Shared.ViewModels;
using Xamarin.Forms;

namespace Shared.Pages
{
    public partial class PageSettings : ContentPage
    {
        public PageSettings(ViewModelSettings viewModelSettings)
        {
            InitializeComponent();
            BindingContext = viewModelSettings;
        }
    }
}
