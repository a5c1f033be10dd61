/*
 * Assembles the bottom-tab shell from three navigation stacks (unit list, map and settings), and
 * each stack wraps a page with its own view model. Navigation requests raised by the unit-list and
 * settings view models are handled here. They either switch tabs or push detail pages onto
 * whichever stack is current. Appearing and disappearing start and stop the shared background
 * refresh timer.
 */
using Shared.Interfaces;
using Shared.ViewModels;
using Shared.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using System;

namespace Shared.Pages
{
    public class MainTabbedPage : Custom.TabbedPageExtended
    {
        /// <summary>
        /// The mileage-log page is built on the first request and then reused with a new unit, so
        /// repeated visits push the same instance.
        /// </summary>
        private RouteLogPage routeLogPage = null;

        public MainTabbedPage()
        {
            ISettings settings = DependencyService.Get<ISettings>();
            IconTintSelected = settings.GetStatusBarSelectedColor();
            IconTintDeselected = settings.GetStatusBarDeselectedColor();
            // Applies only on Android: the tab bar is placed at the bottom of the screen.
            this.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
            this.On<Android>().GetToolbarPlacement();
            ViewModelSettings viewModelSettings = new ViewModelSettings(false);
            ViewModelMap viewModelMap = new ViewModelMap();
            ViewModelUnitList viewModelUnitList = new ViewModelUnitList();

            PageSettings pageSettings = new PageSettings(viewModelSettings);
            NavigationPage settingsNav = new NavigationPage(pageSettings) { Title = pageSettings.Title, Icon = pageSettings.Icon };

            PageMap pageMap = new PageMap(viewModelMap);
            NavigationPage mapNav = new NavigationPage(pageMap) { Title = pageMap.Title, Icon = pageMap.Icon };

            PageUnitList pageUnitList = new PageUnitList(viewModelUnitList);
            NavigationPage unitListNav = new NavigationPage(pageUnitList) { Title = pageUnitList.Title, Icon = pageUnitList.Icon };

            // The order of adding sets the tab order, and the first child, the unit list, becomes
            // the initial page.
            this.Children.Add(unitListNav);
            this.Children.Add(mapNav);
            this.Children.Add(settingsNav);

            viewModelUnitList.NavigationTo += async (ViewModelBase.NavigateToEventArg args) =>
            {
                switch (args.PageType)
                {
                    case PageType.MAPSHOWALL:
                        CurrentPage = mapNav;
                        break;
                    case PageType.MAPSHOWSINGLE:
                        CurrentPage = mapNav;
                        // If the tab really changes, the CurrentPageChanged handler below runs
                        // first and clears ShowUnit. Setting it afterwards keeps the chosen unit.
                        viewModelMap.ShowUnit = args.Unit;
                        break;
                    case PageType.BUISINESSSWITCH:
                        RemotePage page = new RemotePage(new ViewModelRemote(args.Unit));
                        // Detail pages go onto the current tab's navigation stack, not onto a
                        // fixed one.
                        await (CurrentPage as NavigationPage).PushAsync(page, true);
                        break;
                    case PageType.CONTROLCENTER:
                        await (CurrentPage as NavigationPage).PushAsync(new ControlCentralPage(new ViewModelControlCentral(args.Unit)));
                        break;
                    case PageType.MILAGELOG:
                        if (routeLogPage == null)
                            routeLogPage = new RouteLogPage(new ViewModelRouteLog(args.Unit));
                        else
                            routeLogPage.SetUnit(args.Unit);
                        await (CurrentPage as NavigationPage).PushAsync(routeLogPage);
                        break;
                }

            };

            viewModelSettings.NavigationTo += (ViewModelBase.NavigateToEventArg args) =>
            {
                switch (args.PageType)
                {
                    case PageType.UNITLIST:
                        CurrentPage = unitListNav;
                        break;
                }

            };
            CurrentPageChanged += (object sender, EventArgs args) =>
            {
                // Any arrival on the map tab, including a plain tab tap, resets it to show all
                // units unless a single unit is set afterwards.
                if (CurrentPage == mapNav)
                {
                    viewModelMap.ShowUnit = null;
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The timer belongs to the Service singleton, so refreshing runs only while this page
            // is showing.
            Shared.Services.Service.Instance.StartBackgroundTimer();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Shared.Services.Service.Instance.StopBackgroundTimer();
        }
    }
}
