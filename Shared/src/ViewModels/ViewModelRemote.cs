namespace Shared.ViewModels
{
    using Shared.Daos;
    using Shared.Model;
    using Shared.Pages;
    using Shared.Services;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    /// <summary>
    /// Shows the user's business/private state as the server holds it and sets it for the unit
    /// with a note.
    /// </summary>
    public class ViewModelRemote : ViewModelBase
    {
        private Dao.RemoteStateResponse response;
        private string message;

        public ViewModelRemote(Unit unit)
        {
            this.Unit = unit;
            this.message = Service.Instance.Settings.RemoteMessage;

            // The button of the state already set is disabled; before the state is read both are
            // enabled.
            this.BusinessCommand = new Command(
                () => SetState(Dao.RemoteState.BUSINESS),
                () => this.response?.State != Dao.RemoteState.BUSINESS);
            this.PrivateCommand = new Command(
                () => SetState(Dao.RemoteState.PRIVATE),
                () => this.response?.State != Dao.RemoteState.PRIVATE);

            LoadRemoteStatus().ContinueWith(t => { });
        }

        public Unit Unit { get; set; }

        public ContentPage ParentPage { get; set; }

        public Command BusinessCommand { get; private set; }

        public Command PrivateCommand { get; private set; }

        public string Message
        {
            get { return this.message; }
            set
            {
                if (this.message != value)
                {
                    this.message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }
        }

        /// <summary>
        /// The server's own labels where it sends them.
        /// </summary>
        public string BusinessText => string.IsNullOrEmpty(this.response?.SwitchText0) ? TranslateExtension.Translate("remotestate_buisness") : this.response.SwitchText0;

        public string PrivateText => string.IsNullOrEmpty(this.response?.SwitchText1) ? TranslateExtension.Translate("remotestate_private") : this.response.SwitchText1;

        /// <summary>
        /// Empty until the state is read.
        /// </summary>
        public string StateText
        {
            get
            {
                if (this.response == null)
                    return "";
                return this.response.State == Dao.RemoteState.BUSINESS ? BusinessText : PrivateText;
            }
        }

        /// <summary>
        /// Empty unless the user is registered on another unit than this one.
        /// </summary>
        public string UserOnOtherUnitMessage
        {
            get
            {
                if (this.response == null || this.response.UnitID == this.Unit.Id)
                    return "";
                return string.Join(" ", TranslateExtension.Translate("remote_useronotherunitmessage_1"), this.response.UnitName,
                    TranslateExtension.Translate("remote_useronotherunitmessage_2"), TranslateExtension.Translate("remote_useronotherunitmessage_3"));
            }
        }

        /// <summary>
        /// Empty unless this unit's driver is another than the user's driver name.
        /// </summary>
        public string OtherUserOnThisUnitMessage
        {
            get
            {
                if (this.response == null || this.Unit.Driver == this.response.DriverName)
                    return "";
                return string.Join(" ", TranslateExtension.Translate("remote_otheruseronthisunitmessage_1"), this.Unit.Driver,
                    TranslateExtension.Translate("remote_otheruseronthisunitmessage_2"));
            }
        }

        private async Task LoadRemoteStatus()
        {
            // A failed read (null) keeps the last state shown.
            var status = await Service.Instance.GetRemoteStatus();
            if (status == null)
                return;

            this.response = status;
            OnPropertyChanged(nameof(BusinessText));
            OnPropertyChanged(nameof(PrivateText));
            OnPropertyChanged(nameof(StateText));
            OnPropertyChanged(nameof(UserOnOtherUnitMessage));
            OnPropertyChanged(nameof(OtherUserOnThisUnitMessage));
            this.BusinessCommand.ChangeCanExecute();
            this.PrivateCommand.ChangeCanExecute();
        }

        private async void SetState(Dao.RemoteState state)
        {
            var error = await Service.Instance.SetRemoteStatus(this.Unit, this.Message, state);
            if (error.Code == 0)
            {
                // Read back, so the state and messages show what the server now holds.
                await LoadRemoteStatus();
            }
            else
            {
                await ParentPage.DisplayAlert(TranslateExtension.Translate("remote_dialog_error_header"),
                    string.IsNullOrEmpty(error.Text) ? TranslateExtension.Translate("remote_dialog_error_message") : error.Text, "OK");
            }
        }
    }
}
