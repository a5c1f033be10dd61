/*
 * A unit list page that binds to its view model and lends it DisplayActionSheet for the per-unit
 * menu.
 */
using Shared.ViewModels;
using Xamarin.Forms;

namespace Shared.Pages
{
    public partial class PageUnitList : ContentPage
    {
        public PageUnitList(ViewModelUnitList viewModelUnitList)
        {
            InitializeComponent();
            viewModelUnitList.ShowActionSheet = DisplayActionSheet;
            BindingContext = viewModelUnitList;
        }
    }
}
