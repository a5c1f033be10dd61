using System.Globalization;
using System.Linq;
using Android.StandIn;
using Shared.Pages;
using Shared.Services;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    [Collection("app")]
    public class LoginTests
    {
        readonly AppFixture app;

        public LoginTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void LogsInToTheTabsAndKeepsTheLoginAfterARestart()
        {
            Ui.StartApp();
            Assert.IsType<PageSettings>(Ui.SettingsPage());

            Ui.TypeLogin("demo", "demo123");
            Ui.WaitUntil(() => Application.Current.MainPage is MainTabbedPage, "the tabs");
            // Assert.Equal compares sequences, so the app must keep the server's unit order, not
            // just the same ids.
            Assert.Equal(app.Demo.Units.Select(u => u.Id), Phone.Run(() => Service.Instance.Units.Select(u => u.Id).ToList()));

            // A second start without typing must prefill both entries from the saved settings,
            // which the fixture keeps in its own temp folder.
            Ui.StartApp();
            var page = Ui.SettingsPage();
            Assert.Equal("demo", Phone.Run(() => page.FindByName<Entry>("entryUsername").Text));
            Assert.Equal("demo123", Phone.Run(() => page.FindByName<Entry>("entryPassword").Text));
            // The username is stored in the application properties under this exact key.
            Assert.Equal("demo", Phone.Run(() => Application.Current.Properties["settings_username"]));
            Assert.Empty(Phone.Crashes);
        }

        /// <summary>
        /// Both a wrong password and empty fields must give the wrong-username text; there is no
        /// separate empty-field message.
        /// </summary>
        [Theory]
        [InlineData("demo", "wrong")]
        [InlineData("", "")]
        public void AWrongOrEmptyLoginShowsTheWrongUsernameTextAndStays(string username, string password)
        {
            Ui.StartApp();
            Ui.TypeLogin(username, password);
            var page = Ui.SettingsPage();
            // Waited for because the answer comes asynchronously; Assert.Same then shows the page
            // was not replaced.
            Ui.WaitUntil(() => page.FindByName<Label>("labelError").Text == Ui.T("settings_error_wrongusername"), "the error text");
            Assert.Same(page, Ui.SettingsPage());
            Assert.Empty(Phone.Crashes);
        }

        [Fact]
        public void NoAnswerFromTheServerShowsTheUnknownErrorText()
        {
            Ui.StartApp();
            app.Server.Stop();
            try
            {
                Ui.TypeLogin("demo", "demo123");
                var page = Ui.SettingsPage();
                // A stopped server gives the unknown-error text, distinct from the wrong-username
                // text of a refused login.
                Ui.WaitUntil(() => page.FindByName<Label>("labelError").Text == Ui.T("settings_error_unknown"), "the error text");
            }
            finally
            {
                app.RestartServer();
            }
        }

        [Fact]
        public void StartsOnAPhoneWhoseLocaleHasAScript()
        {
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            // sr-Latn-RS carries a script subtag between language and region.
            // DefaultThreadCurrentCulture is process-wide, so finally restores it; otherwise it
            // would leak into later tests.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("sr-Latn-RS");
            try
            {
                Ui.StartApp();
                Assert.IsType<PageSettings>(Ui.SettingsPage());
                Assert.Empty(Phone.Crashes);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }
        }

        [Fact]
        public void TheLostPasswordLinkOpensTheDomainsPage()
        {
            Ui.StartApp();
            Phone.Run(() =>
            {
                var link = Ui.SettingsPage().FindByName<Label>("labelLostPassword");
                ((TapGestureRecognizer)link.GestureRecognizers[0]).SendTapped(link);
            });
            // The address is the TRACKING_DOMAIN set by the fixture plus the fixed path, and it
            // must be the only URI opened.
            Assert.Equal("http://127.0.0.1:" + app.Port + "/gps/lostpassword.aspx", Phone.OpenedUris.Single().ToString());
        }

        [Fact]
        public void BackLeavesTheAppOnTheFirstPageAndPopsAPushedPage()
        {
            var tabs = Ui.LogIn();
            Ui.Choose(tabs, "1001", "unitlist_action_milagelog");
            Ui.WaitUntil(() => Ui.Top<RouteLogPage>(tabs) != null, "the mileage log");
            // Back on a pushed page pops it to the unit list and must not finish the activity.
            Phone.PressBack();
            Ui.WaitUntil(() => Ui.Top<PageUnitList>(tabs) != null, "the unit list again");
            Assert.False(Phone.CurrentActivity.IsFinishing);

            var activity = Ui.StartApp();
            // On a fresh start the settings page is the first page, and back there finishes the
            // activity.
            Phone.PressBack();
            Ui.WaitUntil(() => activity.IsFinishing, "the app to finish");
        }
    }
}
