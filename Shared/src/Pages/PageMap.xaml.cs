using Shared.ViewModels;
using Xamarin.Forms;

namespace Shared.Pages
{
    public partial class PageMap : ContentPage
    {
        private ViewModelMap viewModelMap;

        public PageMap(ViewModelMap viewModelMap)
        {
            InitializeComponent();
            this.viewModelMap = viewModelMap;
            viewModelMap.Page = this;
            BindingContext = viewModelMap;
        }

        /// <summary>
        /// Reads which unit the user is registered in, so the map marks it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModelMap.UpdateUserIsCurrentInUnit();
        }
    }
}
