/*
 * A business/private switch page that hands itself to the view model, which shows error alerts
 * through it.
 */
using Shared.ViewModels;
using Xamarin.Forms;

namespace Shared.Pages
{
    public partial class RemotePage : ContentPage
    {
        public RemotePage(ViewModelRemote viewModelRemote)
        {
            InitializeComponent();
            viewModelRemote.ParentPage = this;
            BindingContext = viewModelRemote;
        }
    }
}
