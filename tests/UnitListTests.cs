/*
 * Tests of the main tabs and the unit list, run against the shared app and demo server of the
 * "app" collection. Rows are checked in the Android views the platform rendered for the list,
 * found by resource id. The tests also open pages from the action sheet and refresh the list. They
 * check the no-network warning, first with the server stopped and then while its answers fail.
 * Changes made to the demo data or the server are put back so later tests see the original units.
 */
using System.Collections.Generic;
using System.Linq;
using Android.StandIn;
using Android.Widget;
using Shared.Pages;
using Shared.Pages.Components;
using Shared.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Resource = Pelravel.Droid.Resource;

namespace Tests
{
    [Collection("app")]
    public class UnitListTests
    {
        readonly AppFixture app;

        public UnitListTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>The unit's row among the rows the platform made for the unit list.</summary>
        static Android.Views.View Row(PageUnitList page, string unitId) => Phone.Run(() =>
        {
            var list = page.FindByName<ListViewCommand>("listUnits");
            var renderer = (ListViewRenderer)Platform.GetRenderer(list);
            var units = list.ItemsSource.Cast<Shared.Model.Unit>().ToList();
            // Matching the row count to the item count lets an item's index in ItemsSource serve
            // as its child index in the renderer.
            Assert.Equal(units.Count, renderer.ChildCount);
            return renderer.GetChildAt(units.FindIndex(u => u.Id == unitId));
        });

        [Fact]
        public void ShowsTheTabsAndARowPerUnitAndOpensEachChoice()
        {
            var tabs = Ui.LogIn();
            // The tabbed page holds three tabs.
            Assert.Equal(3, Phone.Run(() => tabs.Children.Count));
            var page = Ui.Top<PageUnitList>(tabs);
            // The list shows the demo units in the demo server's order.
            Assert.Equal(app.Demo.Units.Select(u => u.Id), Phone.Run(() => page.FindByName<ListViewCommand>("listUnits").ItemsSource.Cast<Shared.Model.Unit>().Select(u => u.Id).ToList()));

            // Lastbil 2: parked, 0 satellites, 85 % battery.
            var row = Row(page, "1002");
            Assert.Equal("Lastbil 2", row.FindViewById<TextView>(Resource.Id.unit_label).Text);
            Assert.Equal("Mette Larsen", row.FindViewById<TextView>(Resource.Id.unit_driver).Text);
            Assert.Equal("0", row.FindViewById<TextView>(Resource.Id.unit_satcount).Text);
            // Zero satellites turns the count red, compared as an Android ARGB value.
            Assert.Equal(Color.Red.ToAndroid().ToArgb(), row.FindViewById<TextView>(Resource.Id.unit_satcount).CurrentTextColor);
            Assert.Equal("3 " + Ui.T("unitlist_days"), row.FindViewById<TextView>(Resource.Id.unit_timestamp).Text);
            // 85 % battery gives the batt80 icon.
            Assert.Equal(Resource.Drawable.batt80, row.FindViewById<ImageView>(Resource.Id.unit_icon_batt).ResourceId);
            Assert.Equal(Resource.Drawable.icon_parked, row.FindViewById<ImageView>(Resource.Id.unit_icon_speed).ResourceId);
            Assert.Equal("", row.FindViewById<TextView>(Resource.Id.unit_speedvalue).Text);

            // Each action opens its page, and pressing back returns to the list before the next
            // choice.
            Ui.Choose(tabs, "1001", "unitlist_action_controlcenter");
            Ui.WaitUntil(() => Ui.Top<ControlCentralPage>(tabs) != null, "the control central");
            Phone.PressBack();
            Ui.Choose(tabs, "1002", "unitlist_action_buisinessswitch");
            Ui.WaitUntil(() => Ui.Top<RemotePage>(tabs) != null, "the switch page");
            Phone.PressBack();
            Ui.Choose(tabs, "1002", "unitlist_action_showonmap");
            Ui.WaitUntil(() => Ui.Top<PageMap>(tabs) != null, "the map");
            // No crash was recorded while opening the three pages.
            Assert.Empty(Phone.Crashes);
        }

        [Fact]
        public void TheRowFollowsBatteryAndIgnition()
        {
            var page = Ui.Top<PageUnitList>(Ui.LogIn());
            var driving = Row(page, "1001");
            // Driving unit 1001 shows full battery, the speed icon and its speed as text.
            Assert.Equal(Resource.Drawable.batt100, driving.FindViewById<ImageView>(Resource.Id.unit_icon_batt).ResourceId);
            Assert.Equal(Resource.Drawable.icon_speed, driving.FindViewById<ImageView>(Resource.Id.unit_icon_speed).ResourceId);
            Assert.Equal("62", driving.FindViewById<TextView>(Resource.Id.unit_speedvalue).Text);
            Assert.Equal(Resource.Drawable.batt0, Row(page, "1003").FindViewById<ImageView>(Resource.Id.unit_icon_batt).ResourceId);
            var minibus = Row(page, "1004");
            Assert.Equal(Resource.Drawable.batt_none, minibus.FindViewById<ImageView>(Resource.Id.unit_icon_batt).ResourceId);
            // Unit 1004 has no battery value and a position two hours old.
            Assert.Equal("2 " + Ui.T("unitlist_hours"), minibus.FindViewById<TextView>(Resource.Id.unit_timestamp).Text);

            // The unit's cell passes on the unit's changes under "Unit."-names.
            var list = page.FindByName<ListViewCommand>("listUnits");
            // Single throws unless exactly one templated NativeCell holds unit 1002.
            var cell = Phone.Run(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.OfType<NativeCell>().Single(c => c.Unit.Id == "1002"));
            var changes = new List<string>();
            cell.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            Phone.Run(() => cell.Unit.Driver = "Ole Berg");
            Assert.Contains("Unit.Driver", changes);
        }

        [Fact]
        public void TheActionSheetOffersOnlyWhatTheUnitHas()
        {
            var tabs = Ui.LogIn();
            var list = Ui.Top<PageUnitList>(tabs).FindByName<ListViewCommand>("listUnits");
            // The item click command is run directly with the unit, as a tap on its row would do.
            Phone.Run(() => list.ItemClickCommand.Execute(Ui.Unit("1004")));
            Ui.WaitUntil(() => Phone.Dialog != null, "the action sheet");
            // Unit 1004 is offered only the map and the switch, in that order.
            Assert.Equal(new[] { Ui.T("unitlist_action_showonmap"), Ui.T("unitlist_action_buisinessswitch") }, Phone.Dialog.Items);
            Ui.Press(Ui.T("unitlist_action_cancel"));

            Phone.Run(() => list.ItemClickCommand.Execute(Ui.Unit("1001")));
            Ui.WaitUntil(() => Phone.Dialog != null, "the action sheet");
            // Unit 1001 is offered four entries.
            Assert.Equal(4, Phone.Dialog.Items.Count);
            Ui.Press(Ui.T("unitlist_action_cancel"));
        }

        [Fact]
        public void PullToRefreshReadsTheUnitsAgainAndAllOnMapOpensTheMap()
        {
            var tabs = Ui.LogIn();
            var page = Ui.Top<PageUnitList>(tabs);
            // The description is changed on the server side so the refreshed list can be told
            // apart from the old one.
            app.Demo.Units.Single(u => u.Id == "1003").Desc = "Trailer 3b";
            var list = page.FindByName<ListViewCommand>("listUnits");
            Phone.Run(() => list.RefreshCommand.Execute(null));
            // The wait ends only when the service holds the new description and the list has
            // stopped refreshing.
            Ui.WaitUntil(() => Service.Instance.Units.Any(u => u.Desc == "Trailer 3b") && !list.IsRefreshing, "the new list");
            // The original description is put back for the other tests.
            app.Demo.Units.Single(u => u.Id == "1003").Desc = "Trailer 3";

            // The page has exactly one toolbar item, and running its command with its parameter
            // opens the map.
            Phone.Run(() => page.ToolbarItems.Single().Command.Execute(page.ToolbarItems.Single().CommandParameter));
            Ui.WaitUntil(() => Ui.Top<PageMap>(tabs) != null, "the map");
        }

        [Fact]
        public void TheNoNetworkWarningShowsAndTheUnitsStayWhileTheServerIsAwayOrFails()
        {
            var tabs = Ui.LogIn();
            var page = Ui.Top<PageUnitList>(tabs);
            var warning = page.FindByName<Label>("labelNoNetwork");
            var list = page.FindByName<ListViewCommand>("listUnits");
            // The server is stopped so the refresh cannot reach it. The finally block restarts it
            // even when an assertion fails.
            app.Server.Stop();
            try
            {
                Phone.Run(() => list.RefreshCommand.Execute(null));
                Ui.WaitUntil(() => warning.IsVisible && !list.IsRefreshing, "the warning");
                // The service keeps the units it already had.
                Assert.Equal(app.Demo.Units.Count, Phone.Run(() => Service.Instance.Units.Count));
            }
            finally
            {
                app.RestartServer();
            }
            // A forced update against the running server clears the warning.
            Phone.Run(() => Service.Instance.ForceUpdateUnitList(true));
            Ui.WaitUntil(() => !warning.IsVisible, "the warning to go");

            // While the server's answers fail, a refresh ends with the warning shown and the old
            // units kept. Reading the routes also returns false.
            app.WhileFailing(() =>
            {
                Phone.Run(() => list.RefreshCommand.Execute(null));
                Ui.WaitUntil(() => !list.IsRefreshing, "the refresh to end");
                Assert.True(Phone.Run(() => warning.IsVisible));
                Assert.Equal(app.Demo.Units.Count, Phone.Run(() => Service.Instance.Units.Count));
                // GetRoutes runs on a pool thread, and the test blocks on its result.
                Assert.False(System.Threading.Tasks.Task.Run(() => Service.Instance.GetRoutes()).Result);
            });
            Phone.Run(() => Service.Instance.ForceUpdateUnitList(true));
            Ui.WaitUntil(() => !warning.IsVisible, "the warning to go");
        }

        [Fact]
        public void TheTabIconsAreTintedWithTheStatusBarColours()
        {
            var tabs = Ui.LogIn();
            var renderer = (Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer)Phone.Run(() => Platform.GetRenderer(tabs));
            var settings = new Cyvilio.Droid.Settings();
            var tint = renderer.BottomNavigationView.ItemIconTintList;
            // In the checked state the icons take the selected status bar colour. The 0 default is
            // returned only when no state matches.
            Assert.Equal(settings.GetStatusBarSelectedColor().ToAndroid().ToArgb(), tint.GetColorForState(new[] { Android.Resource.Attribute.StateChecked }, 0));
            // An empty state set stands for an unchecked tab and gives the deselected colour.
            Assert.Equal(settings.GetStatusBarDeselectedColor().ToAndroid().ToArgb(), tint.GetColorForState(new int[0], 0));
        }
    }
}
