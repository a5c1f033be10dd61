/*
 * Builds the control-central screen: the parameterless constructor loads the XAML and paints the
 * backgrounds from platform settings. The view-model constructor chains to it, then links the view
 * model back to this page and makes it the binding source.
 */
using Xamarin.Forms;
using Shared.Interfaces;
using Xamarin.Forms.Xaml;


namespace Shared.Pages
{
    public partial class ControlCentralPage : ContentPage
    {
        private Shared.ViewModels.ViewModelControlCentral viewModelControlCentral;

        /// <summary>
        /// This field initializer runs before the constructor body, so the text is looked up once
        /// per page instance.
        /// </summary>
        private readonly string editorPlaceholderMessage = TranslateExtension.Translate("controlcentral_editorplaceholdertext");

        public ControlCentralPage()
        {
            InitializeComponent();

            ISettings settings = DependencyService.Get<ISettings>();
            this.BackgroundColor = settings.GetRemoteBackgroundColor();
            this.message.BackgroundColor = this.header.BackgroundColor = this.description.BackgroundColor = settings.GetRemoteExtraBackgroundColor();
            this.labelDescription.TextColor = this.labelHeader1.TextColor = this.labelHeader2.TextColor = Color.Black;
        }

        public ControlCentralPage(Shared.ViewModels.ViewModelControlCentral viewModelControlCentral) : this()
        {
            this.viewModelControlCentral = viewModelControlCentral;
            this.viewModelControlCentral.ParentPage = this;
            BindingContext = viewModelControlCentral;
        }
    }
}
