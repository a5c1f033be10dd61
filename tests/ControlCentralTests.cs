using System.Linq;
using Android.StandIn;
using Android.Text;
using Shared.Pages;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    [Collection("app")]
    public class ControlCentralTests
    {
        readonly AppFixture app;

        public ControlCentralTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Sets picker and editor in one Phone.Run, like every other UI touch here, and returns the
        /// send button without waiting, so callers read IsEnabled afterwards.
        /// </summary>
        static Button Fill(ControlCentralPage page, int hours, string message)
        {
            Phone.Run(() =>
            {
                page.FindByName<Picker>("pickerInterval").SelectedItem = hours;
                page.FindByName<Editor>("message").Text = message;
            });
            return page.FindByName<Button>("buttonSend");
        }

        [Fact]
        public void SuspendsTheControlCentralForTheChosenHoursOnTheRightPassword()
        {
            var tabs = Ui.LogIn();
            Ui.Choose(tabs, "1001", "unitlist_action_controlcenter");
            Ui.WaitUntil(() => Ui.Top<ControlCentralPage>(tabs) != null, "the control central");
            var send = Fill(Ui.Top<ControlCentralPage>(tabs), 2, "Service hos mekaniker");

            Phone.Run(() => ((IButtonController)send).SendClicked());
            Ui.WaitUntil(() => Phone.Dialog?.EditText != null, "the password popup");
            // The popup's field must mask its text: text class combined with the password
            // variation.
            Assert.Equal(InputTypes.ClassText | InputTypes.TextVariationPassword, Phone.Dialog.EditText.InputType);
            Phone.Run(() => Phone.Dialog.EditText.Text = "demo123");
            Ui.Press("OK");
            Ui.WaitUntil(() => Phone.Dialog?.Title == Ui.T("controlcentral_dialog_success"), "the success alert");
            // Single also fails if an earlier run left a suspension behind, which is why the test
            // clears the list at its end.
            var suspension = app.Server.Suspensions.Single();
            // The 2 hours picked by Fill must arrive as 120 minutes, with the message as the
            // comment.
            Assert.Equal(("1001", 120, "Service hos mekaniker"), (suspension.UnitId, suspension.Minutes, suspension.Comment));
            Ui.Press("OK");
            app.Server.Suspensions.Clear();
        }

        [Fact]
        public void AWrongPasswordSendsNothingAndAShortMessageCantBeSent()
        {
            var tabs = Ui.LogIn();
            Ui.Choose(tabs, "1003", "unitlist_action_controlcenter");
            Ui.WaitUntil(() => Ui.Top<ControlCentralPage>(tabs) != null, "the control central");
            var page = Ui.Top<ControlCentralPage>(tabs);

            // Five characters leave send disabled while six enable it, so six is the shortest
            // message accepted.
            Assert.False(Phone.Run(() => Fill(page, 2, "12345").IsEnabled));
            var send = Fill(page, 2, "123456");
            Assert.True(Phone.Run(() => send.IsEnabled));

            Phone.Run(() => ((IButtonController)send).SendClicked());
            // Cancelling the first popup must send nothing either, which the empty suspension list
            // checks together with the wrong password.
            Ui.Press("Annuller");
            Phone.Run(() => ((IButtonController)send).SendClicked());
            Ui.WaitUntil(() => Phone.Dialog?.EditText != null, "the password popup");
            Phone.Run(() => Phone.Dialog.EditText.Text = "wrong");
            Ui.Press("OK");
            Ui.WaitUntil(() => Phone.Dialog?.Message == Ui.T("controlcentral_dialog_wrongpassword"), "the wrong-password alert");
            Ui.Press("OK");
            Assert.Empty(app.Server.Suspensions);
            // After a refused password the button is enabled again, so the user can retry.
            Assert.True(Phone.Run(() => send.IsEnabled));

            // No answer from the server is an error, not a crash.
            app.Server.Stop();
            // Stopped inside try so that finally restarts the shared server even when an assert
            // fails.
            try
            {
                Phone.Run(() => ((IButtonController)send).SendClicked());
                Ui.WaitUntil(() => Phone.Dialog?.EditText != null, "the password popup");
                Phone.Run(() => Phone.Dialog.EditText.Text = "demo123");
                Ui.Press("OK");
                Ui.WaitUntil(() => Phone.Dialog?.Title == Ui.T("controlcentral_dialog_error"), "the error alert");
                Ui.Press("OK");
                // No crash means the failed request ended in the error alert rather than an
                // unhandled exception.
                Assert.Empty(Phone.Crashes);
            }
            finally
            {
                app.RestartServer();
            }
        }
    }
}
