/*
 * Tests of the page that switches a unit between business and private use, run against the shared
 * app and demo server of the "app" collection. Each test logs in and picks the switch action for a
 * unit in the unit list. It waits for the page to show its state, then works the page's controls
 * through Phone.Run. Results are checked on the page, in the view model, in the dialog or in the
 * switch values the demo server recorded.
 */
using System.Linq;
using Android.StandIn;
using Shared.Pages;
using Shared.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    [Collection("app")]
    public class RemoteTests
    {
        readonly AppFixture app;

        public RemoteTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Picks the switch action in the unit's action sheet and returns the remote page once it
        /// is on top. Waiting for a non-empty state label keeps callers from reading the page
        /// before its state is filled in.
        /// </summary>
        static RemotePage Open(MainTabbedPage tabs, string unitId)
        {
            Ui.Choose(tabs, unitId, "unitlist_action_buisinessswitch");
            Ui.WaitUntil(() => Ui.Top<RemotePage>(tabs) is RemotePage page && page.FindByName<Label>("labelState").Text != "", "the switch state");
            return Ui.Top<RemotePage>(tabs);
        }

        /// <summary>
        /// Fires the button's click through IButtonController inside Phone.Run, as a real tap
        /// would, so the page's click handling runs.
        /// </summary>
        static void Tap(RemotePage page, string button) => Phone.Run(() => ((IButtonController)page.FindByName<Button>(button)).SendClicked());

        [Fact]
        public void SwitchesToPrivateWithANoteAndKeepsTheNote()
        {
            var tabs = Ui.LogIn();
            var page = Open(tabs, "1001");
            // Unit 1001 starts in business use, so the business button is disabled.
            Assert.Equal("Erhverv", page.FindByName<Label>("labelState").Text);
            Assert.False(Phone.Run(() => page.FindByName<Button>("buttonBusiness").IsEnabled));

            // The note is typed before the tap so that it goes out with the switch request.
            Phone.Run(() => page.FindByName<Editor>("editorMessage").Text = "Weekend");
            Tap(page, "buttonPrivate");
            Ui.WaitUntil(() => page.FindByName<Label>("labelState").Text == "Privat", "the new state");
            // The demo server records state 1 for this switch, together with the note and the unit
            // id.
            Assert.Equal((1, "Weekend", "1001"), (app.Demo.SwitchState, app.Demo.SwitchComment, app.Demo.SwitchUnitId));

            Phone.PressBack();
            // The editor on another unit's page still holds the note typed for 1001.
            Assert.Equal("Weekend", Open(tabs, "1002").FindByName<Editor>("editorMessage").Text);
            app.RestartServer();
        }

        [Fact]
        public void TellsOfAnotherUnitAndAnotherDriver()
        {
            var vm = (ViewModelRemote)Open(Ui.LogIn(), "1002").BindingContext;
            // Each message joins its translated parts with the other unit's name or the other
            // driver's name, separated by single spaces.
            Assert.Equal(string.Join(" ", Ui.T("remote_useronotherunitmessage_1"), "Varebil 1", Ui.T("remote_useronotherunitmessage_2"), Ui.T("remote_useronotherunitmessage_3")), vm.UserOnOtherUnitMessage);
            Assert.Equal(string.Join(" ", Ui.T("remote_otheruseronthisunitmessage_1"), "Mette Larsen", Ui.T("remote_otheruseronthisunitmessage_2")), vm.OtherUserOnThisUnitMessage);

            vm = (ViewModelRemote)Open(Ui.LogIn(), "1001").BindingContext;
            // For unit 1001 neither message applies, so both are empty strings.
            Assert.Equal("", vm.UserOnOtherUnitMessage);
            Assert.Equal("", vm.OtherUserOnThisUnitMessage);
        }

        [Fact]
        public void AnErrorAnswerShowsTheErrorDialog()
        {
            // Unit 1004 answers the switch with an error.
            var page = Open(Ui.LogIn(), "1004");
            Tap(page, "buttonPrivate");
            Ui.WaitUntil(() => Phone.Dialog != null, "the error dialog");
            // The title is a translated text, while the message is the server's own error text.
            Assert.Equal((Ui.T("remote_dialog_error_header"), "Enheden har ingen kørebog"), (Phone.Dialog.Title, Phone.Dialog.Message));
            Ui.Press("OK");
            // The failed request for 1004 does not change the recorded unit id.
            Assert.Equal("1001", app.Demo.SwitchUnitId);
        }
    }
}
