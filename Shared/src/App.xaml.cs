/*
 * Starts the app on a settings page wrapped in a navigation page, after recording the starting
 * thread id and copying theme colors from the platform settings service into the application
 * resources. When the settings view model raises its navigation event, the main page is swapped
 * for the tabbed page and service initialization is started but not awaited. The static
 * back-button check tells callers whether the app is showing the settings page.
 */
[assembly: Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]

namespace Shared
{
    using Shared.Helper;
    using Shared.Interfaces;
    using Shared.Pages;
    using Shared.Services;
    using Shared.ViewModels;
    using System;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class App : Application
    {
        private Service service;

        public App()
        {
            InitializeComponent();

            // Takes the id of the thread running this constructor before any page or service work
            // begins.
            ThreadHelper.Initialize(System.Environment.CurrentManagedThreadId);

            this.service = Service.Instance;

            ISettings settings = DependencyService.Get<ISettings>();

            // These resource keys are filled before any page is created below, so pages built
            // afterwards can resolve them.
            Application.Current.Resources["ButtonBackgroundColor"] = settings.GetButtonColor();
            Application.Current.Resources["ButtonTextColor"] = settings.GetButtonTextColor();

            Application.Current.Resources["HeaderGray"] = settings.GetHeaderBackgroundColor();
            Application.Current.Resources["TextGray"] = settings.GetTextColor();
            Application.Current.Resources["BorderGray"] = settings.GetTextColor();
            Application.Current.Resources["PageBackgroundColor"] = settings.GetPageBackgroundColor();

            Application.Current.Resources["StatusBarBackgroundColor"] = settings.GetStatusBarBackgroundColor();
            Application.Current.Resources["StatusBarTextColor"] = settings.GetStatusBarTextColor();
            Application.Current.Resources["StatusBarSelectedColor"] = settings.GetStatusBarSelectedColor();
            Application.Current.Resources["StatusBarDeselectedColor"] = settings.GetStatusBarDeselectedColor();

            Application.Current.Resources["RouteLogTextColor"] = settings.GetRouteLogTextColor();
            Application.Current.Resources["RouteLogHeaderTextColor"] = settings.GetRouteLogHeaderTextColor();

            // The settings view model is created with true and drives the only way off this first
            // screen.
            var settingVm = new ViewModelSettings(true);

            // The event argument is ignored; any navigation request replaces the whole navigation
            // stack with the tabbed page.
            settingVm.OnNavigation += (a) =>
            {
                MainPage = new MainTabbedPage();

                Service.Instance.Init().ConfigureAwait(false);
            };

            NavigationPage navPage = new NavigationPage(new PageSettings(settingVm))
            {
                Title = TranslateExtension.Translate("settings_header"),
                BarBackgroundColor = settings.GetNavigationBarBackgroundColor()
            };

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The header icon is applied only on iOS.
                navPage.Icon = "header.png";
            }

            this.MainPage = navPage;
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnSleep()
        {
            base.OnSleep();
        }

        public static async Task<bool?> CallHardwareBackPressed()
        {
            // Returns false only when the main page is a navigation page whose current page is not
            // the settings page. Otherwise, including once the tabbed page is the main page, it
            // returns true. It never returns null.
            if (Application.Current.MainPage is NavigationPage navPage && navPage.CurrentPage.GetType() != typeof(PageSettings))
            {
                return false;
            }

            return true;
        }
    }
}
