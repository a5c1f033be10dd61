using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Activity = Android.App.Activity;
using Android.StandIn;
using Shared.Pages;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the tracking stand-in once and points the app's domain setting at it, as the README's
    /// start command does; the app's saved settings go to a fresh folder.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public AppFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("TRACKING_DOMAIN", "http://127.0.0.1:" + Port);
            Phone.FilesDir = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
            Server = TrackingServer.Server.Start(Port);
        }

        public int Port { get; }

        public TrackingServer.Server Server { get; private set; }

        /// <summary>A fresh server with the data file's state.</summary>
        public void RestartServer()
        {
            Server.Stop();
            Server = TrackingServer.Server.Start(Port);
        }

        public TrackingServer.User Demo => Server.Users.Single(u => u.Name == "demo");

        /// <summary>Runs the action while a failing server answers on the port (HTTP 500, an error page); then a fresh server.</summary>
        public void WhileFailing(Action action)
        {
            Server.Stop();
            var failing = new HttpListener();
            failing.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            failing.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var response = failing.GetContext().Response;
                        try
                        {
                            response.StatusCode = 500;
                            var page = Encoding.UTF8.GetBytes("<html><body>Server Error</body></html>");
                            response.OutputStream.Write(page, 0, page.Length);
                            response.Close();
                        }
                        catch (Exception) when (failing.IsListening)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            try
            {
                action();
            }
            finally
            {
                failing.Close();
                Server = TrackingServer.Server.Start(Port);
            }
        }

        public void Dispose() => Server.Stop();
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>What a user does on the phone, and waiting for the app to answer.</summary>
    static class Ui
    {
        public static Activity StartApp()
        {
            Phone.Reset();
            return Phone.Start(Phone.FindLauncher(typeof(Cyvilio.Droid.MainActivity).Assembly));
        }

        public static void WaitUntil(Func<bool> condition, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!Phone.Run(condition))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "Timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        public static PageSettings SettingsPage() => Phone.Run(() => (PageSettings)((NavigationPage)Application.Current.MainPage).CurrentPage);

        public static void TypeLogin(string username, string password)
        {
            Phone.Run(() =>
            {
                var page = SettingsPage();
                page.FindByName<Entry>("entryUsername").Text = username;
                page.FindByName<Entry>("entryPassword").Text = password;
                ((IButtonController)page.FindByName<Button>("buttonLogin")).SendClicked();
            });
        }

        /// <summary>Starts the app and logs in as demo; returns the tabs once the units are there.</summary>
        public static MainTabbedPage LogIn()
        {
            StartApp();
            TypeLogin("demo", "demo123");
            WaitUntil(() => Application.Current.MainPage is MainTabbedPage && Shared.Services.Service.Instance.Units.Count > 0, "the tabs");
            return Phone.Run(() => (MainTabbedPage)Application.Current.MainPage);
        }

        /// <summary>The page on top of the current tab.</summary>
        public static T Top<T>(MainTabbedPage tabs) where T : Page =>
            Phone.Run(() => ((NavigationPage)tabs.CurrentPage).CurrentPage as T);

        public static Shared.Model.Unit Unit(string id) => Phone.Run(() => Shared.Services.Service.Instance.Units.Single(u => u.Id == id));

        /// <summary>Taps an item or button of the dialog showing once it shows.</summary>
        public static void Press(string label)
        {
            WaitUntil(() => Phone.Dialog != null, "a dialog with " + label);
            Phone.Dialog.Press(label);
        }

        /// <summary>The app's text for the key; a missing text fails the test.</summary>
        public static string T(string key)
        {
            var text = TranslateExtension.Translate(key);
            Assert.False(string.IsNullOrEmpty(text), "No text for " + key);
            return text;
        }

        /// <summary>Opens a unit's action sheet in the unit list and picks the choice.</summary>
        public static void Choose(MainTabbedPage tabs, string unitId, string action)
        {
            Phone.Run(() => tabs.CurrentPage = tabs.Children[0]);
            var list = Top<PageUnitList>(tabs).FindByName<Shared.Pages.Components.ListViewCommand>("listUnits");
            Phone.Run(() => list.ItemClickCommand.Execute(Unit(unitId)));
            Press(T(action));
        }
    }
}
