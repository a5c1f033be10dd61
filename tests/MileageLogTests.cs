/*
 * Tests the mileage log of unit 1001. Open reaches it through the unit list's action sheet and
 * waits for grouped trips; Choose picks a trip and an action from its sheet. The tests compare day
 * groups with the server's trips, change a trip's type and comment in both the app and the server,
 * search an empty range and a failing server, run a search in a time zone ahead of UTC, and check
 * the search range rules. Tests that change server data or the time zone restore them and restart
 * the server.
 */
using System;
using System.Linq;
using Android.StandIn;
using Android.Text;
using Shared.Daos;
using Shared.Model;
using Shared.Pages;
using Shared.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    [Collection("app")]
    public class MileageLogTests
    {
        readonly AppFixture app;

        public MileageLogTests(AppFixture app)
        {
            this.app = app;
        }

        static (RouteLogPage, ViewModelRouteLog) Open(MainTabbedPage tabs)
        {
            Ui.Choose(tabs, "1001", "unitlist_action_milagelog");
            // Waits for the page and for at least one group, since the trips can arrive after the
            // page shows.
            Ui.WaitUntil(() => Ui.Top<RouteLogPage>(tabs) is RouteLogPage page && ((ViewModelRouteLog)page.BindingContext).RoutesGrouped.Count > 0, "the trips");
            var logPage = Ui.Top<RouteLogPage>(tabs);
            return (logPage, (ViewModelRouteLog)logPage.BindingContext);
        }

        /// <summary>
        /// Searches across all day groups; a route id must appear exactly once.
        /// </summary>
        static LogRoute Trip(ViewModelRouteLog vm, string routeId) => vm.RoutesGrouped.SelectMany(g => g).Single(r => r.RouteId == routeId);

        /// <summary>Picks a trip in the list and a choice of its action sheet.</summary>
        static void Choose(RouteLogPage page, LogRoute trip, string action)
        {
            Phone.Run(() => page.FindByName<ListView>("listRoutes").SelectedItem = trip);
            Ui.Press(Ui.T(action));
        }

        [Fact]
        public void ListsTheTripsOfTheLastTwoWeeksByDayAndChangesTypeAndComment()
        {
            var (page, vm) = Open(Ui.LogIn());
            var first = DateTime.Now.AddDays(-14).Date;
            // Trips from midnight 14 days back, newest first, grouped as today, yesterday or the
            // long "D" date. A trip three days old therefore groups under its long date, and day
            // groups follow newest-first order.
            var expected = app.Demo.Units.Single(u => u.Id == "1001").Trips
                .Where(t => t.Start.Time.Value.Date >= first)
                .OrderByDescending(t => t.Start.Time)
                .GroupBy(t => (DateTime.Now.Date - t.Start.Time.Value.Date).Days switch { 0 => Ui.T("routelog_today"), 1 => Ui.T("routelog_yesterday"), _ => t.Start.Time.Value.ToString("D") });
            // Compares each group's key and its trips' order, not just the set of trips.
            Assert.Equal(expected.Select(g => (g.Key, string.Join(",", g.Select(t => t.RouteId)))),
                vm.RoutesGrouped.Select(g => (g.Key, string.Join(",", g.Select(t => t.RouteId)))));

            var trip = Trip(vm, "5003");
            // Trip 5003 starts private; switching it to business must reach the server as type
            // "erhverv".
            Assert.Equal(Dao.RemoteState.PRIVATE, trip.State);
            Choose(page, trip, "drivingloglist_change_to_business");
            // The same LogRoute object is waited on, so the app must update the listed item
            // itself.
            Ui.WaitUntil(() => trip.State == Dao.RemoteState.BUSINESS, "the new type");
            var serverTrip = app.Demo.Units.Single(u => u.Id == "1001").Trips.Single(t => t.RouteId == "5003");
            Assert.Equal("erhverv", serverTrip.Type);

            Choose(page, trip, "drivingloglist_edit_comment");
            Ui.WaitUntil(() => Phone.Dialog?.EditText != null, "the comment popup");
            // The comment field is expected to use the same masked password input type as the
            // control-central popup.
            Assert.Equal(InputTypes.ClassText | InputTypes.TextVariationPassword, Phone.Dialog.EditText.InputType);
            Phone.Run(() => Phone.Dialog.EditText.Text = "Kørsel til lager");
            Ui.Press(Ui.T("drivingloglist_action_save"));
            Ui.WaitUntil(() => trip.Comment == "Kørsel til lager", "the new comment");
            Assert.Equal("Kørsel til lager", serverTrip.Comment);
            Assert.Empty(Phone.Crashes);
            // Restarted so trip 5003's type and comment return to their seeded values.
            app.RestartServer();
        }

        [Fact]
        public void ARangeWithoutTripsShowsTheNoResultGroup()
        {
            var (page, vm) = Open(Ui.LogIn());
            Phone.Run(() =>
            {
                // A range 30 to 25 days back, where the demo data has no trips, must give one
                // no-result group with no items.
                page.FindByName<DatePicker>("pickerStart").Date = DateTime.Now.AddDays(-30);
                page.FindByName<DatePicker>("pickerEnd").Date = DateTime.Now.AddDays(-25);
                ((IButtonController)page.FindByName<Button>("buttonSearch")).SendClicked();
            });
            Ui.WaitUntil(() => vm.RoutesGrouped.Count == 1 && vm.RoutesGrouped[0].Key == Ui.T("routelog_noresult"), "the no-result group");
            Assert.Empty(vm.RoutesGrouped[0]);

            // A failing server is no empty result: the list is left empty, without the no-result group.
            app.WhileFailing(() =>
            {
                Phone.Run(() => ((IButtonController)page.FindByName<Button>("buttonSearch")).SendClicked());
                // IsRefreshing must also be false, so the empty list is checked only after the
                // failing request has ended.
                Ui.WaitUntil(() => vm.RoutesGrouped.Count == 0 && !vm.IsRefreshing, "the empty list");
            });
        }

        [Fact]
        public void ADayPickedAheadOfUtcListsThatDaysTrips()
        {
            var zone = Environment.GetEnvironmentVariable("TZ");
            // TZ sets the local zone to UTC+9; ClearCachedData makes TimeZoneInfo.Local read it
            // again, and the server is restarted under the new zone.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                app.RestartServer();
                var (page, vm) = Open(Ui.LogIn());
                var trips = app.Demo.Units.Single(u => u.Id == "1001").Trips;
                var day = trips.Single(t => t.RouteId == "5004").Start.Time.Value.Date;
                Phone.Run(() =>
                {
                    page.FindByName<DatePicker>("pickerStart").Date = day;
                    page.FindByName<DatePicker>("pickerEnd").Date = day;
                    ((IButtonController)page.FindByName<Button>("buttonSearch")).SendClicked();
                });
                // Expected ids are every server trip whose local start date is the picked day,
                // sorted on both sides so order doesn't matter.
                var expected = string.Join(",", trips.Where(t => t.Start.Time.Value.Date == day).Select(t => t.RouteId).OrderBy(id => id));
                Ui.WaitUntil(() => string.Join(",", vm.RoutesGrouped.SelectMany(g => g).Select(t => t.RouteId).OrderBy(id => id)) == expected, "the day's trips");
            }
            finally
            {
                // Restores the zone and restarts the server, so later tests run in the original
                // zone.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
                app.RestartServer();
            }
        }

        [Fact]
        public void TheSearchRangeSpansAtMostOneMonthAndEndsNoLaterThanNow()
        {
            var vm = Open(Ui.LogIn()).Item2;
            Phone.Run(() =>
            {
                // An end ahead of now is clamped to now.
                vm.SearchEndTime = DateTime.Now.AddDays(5);
                Assert.True(vm.SearchEndTime <= DateTime.Now);
                // A start three months before the end is pulled up to one month before it.
                vm.SearchStartTime = vm.SearchEndTime.AddMonths(-3);
                Assert.Equal(vm.SearchStartTime.AddMonths(1), vm.SearchEndTime);
                // An end set before the start is moved up to the start.
                vm.SearchEndTime = vm.SearchStartTime.AddDays(-2);
                Assert.Equal(vm.SearchStartTime, vm.SearchEndTime);
            });
        }
    }
}
