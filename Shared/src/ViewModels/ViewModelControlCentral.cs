/*
 * Backs a page that sends a suspend message for one unit, using an interval picked from a fixed
 * list and a typed message. Every change to Interval, Message or IsBusy re-runs ValidateInput,
 * which sets the flag the suspend command reads as its can-execute. Executing the command opens a
 * password popup. On OK with a numeric interval and a correct password, it sends the message
 * through the shared service with the interval multiplied by 60, then shows the result on
 * ParentPage, which must be set beforehand. IsBusy keeps the command disabled until the popup
 * closes.
 */
namespace Shared.ViewModels
{
    using Shared.Daos;
    using Shared.Pages;
    using Shared.Pages.Components;
    using Shared.Services;
    using System.Collections.Generic;
    using Xamarin.Forms;

    public class ViewModelControlCentral : ViewModelBase
    {
        /// <summary>
        /// Starts as a boxed -1, which fails the interval check, so the command begins disabled.
        /// </summary>
        private object interval = -1;
        private string message = "";
        private bool isBusy = false;
        private bool suspendCommandCanExecute;
        private Command suspendCommand;

        public ViewModelControlCentral(Model.Unit unit)
        {
            this.Unit = unit;

            this.TimeIntervals = new List<int>();
            this.TimeIntervals.Add(1);
            this.TimeIntervals.Add(2);
            this.TimeIntervals.Add(3);
            this.TimeIntervals.Add(5);
            this.TimeIntervals.Add(8);
            this.TimeIntervals.Add(12);
            this.TimeIntervals.Add(24);
        }

        public Model.Unit Unit { get; set; }
        public List<int> TimeIntervals { get; internal set; }

        public object Interval
        {
            get { return this.interval; }
            set
            {
                // On object this compares references, so a newly boxed equal number still counts
                // as a change and re-validates.
                if (this.interval != value)
                {
                    this.interval = value;
                    OnPropertyChanged(nameof(Interval));
                    ValidateInput();
                }
            }
        }

        public string Message
        {
            get { return this.message; }
            set
            {
                if (this.message != value)
                {
                    this.message = value;
                    OnPropertyChanged(nameof(Message));
                    ValidateInput();
                }
            }
        }

        bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                if (this.isBusy != value)
                {
                    this.isBusy = value;
                    OnPropertyChanged(nameof(this.IsBusy));
                    ValidateInput();
                }
            }
        }

        bool SuspendCommandCanExecute
        {
            get { return this.suspendCommandCanExecute; }
            set
            {
                if (this.suspendCommandCanExecute != value)
                {
                    this.suspendCommandCanExecute = value;
                    OnPropertyChanged(nameof(this.SuspendCommandCanExecute));
                    // Tells bound controls to re-query can-execute.
                    this.SuspendCommand.ChangeCanExecute();
                }
            }
        }

        public Command SuspendCommand
        {
            get
            {
                if (this.suspendCommand == null)
                {
                    this.suspendCommand = new Command(
                        param => SuspendCommandExecute(param),
                        param => SuspendCommandCanExecute);
                }

                return this.suspendCommand;
            }
        }

        public ContentPage ParentPage { get; set; }

        private void ValidateInput()
        {
            // Parses the value's string form. For example, "8" gives 8 and enables the command if
            // not busy and Message has at least 6 characters, while -1 or non-numeric text
            // disables it.
            if(int.TryParse($"{this.Interval}", out var intervalValue))
            {
                this.SuspendCommandCanExecute = !IsBusy
                    && intervalValue >= 1
                    && this.Message.Length > 5;
                return;
            }

            this.SuspendCommandCanExecute = false;
        }

        private async void SuspendCommandExecute(object param)
        {
            this.IsBusy = true;
            this.SuspendCommand.ChangeCanExecute();

            var entryPopup = new PasswordEntryPopup(TranslateExtension.Translate("controlcentral_dialog_confirmpassword"), string.Empty, new[] { "OK", "Cancel" });

            entryPopup.PopupClosed += async (o, closedArgs) =>
            {
                // Any other button, including Cancel, skips straight to clearing IsBusy.
                if (closedArgs.Button == "OK")
                {
                    var inputOk = int.TryParse(this.Interval.ToString(), out var intmins);
                    if (inputOk)
                    {
                        var pwOk = Service.Instance.CheckPassword(closedArgs.Text);
                        if (pwOk)
                        {
                            // For example, an interval of 5 is sent as 300. A result Code of 0
                            // selects the success title; any other code selects the error title.
                            var ex = await Service.Instance.SendControlCentralSuspendMessage(this.Unit, this.Message, intmins*60);
                            var messageTitle = ex.Code == 0 ? TranslateExtension.Translate("controlcentral_dialog_success") : TranslateExtension.Translate("controlcentral_dialog_error");
                            await ParentPage.DisplayAlert(messageTitle, ex.Text, "OK");
                        }
                        else
                        {
                            await ParentPage.DisplayAlert(TranslateExtension.Translate("controlcentral_dialog_error"), TranslateExtension.Translate("controlcentral_dialog_wrongpassword"), "OK");
                        }
                    }
                }

                // Runs after every outcome; clearing IsBusy re-runs validation so the command can
                // be enabled again.
                this.IsBusy = false;
                this.SuspendCommand.ChangeCanExecute();
            };

            // Show returns before the user answers, so IsBusy stays true until the PopupClosed
            // handler runs.
            entryPopup.Show();
        }
    }
}
