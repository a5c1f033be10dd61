using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Gms.Maps;
using Android.StandIn;
using Pelravel.Droid.Renderer;
using Shared.Pages;
using Shared.Services;
using Shared.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Tests
{
    [Collection("app")]
    public class MapTests
    {
        readonly AppFixture app;

        public MapTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>Opens the map tab as a user does; the map's renderer, made by the platform as the tab shows, turns the units' pins into markers.</summary>
        static (ViewModelMap, GoogleMap, PageMap) OpenMap(MainTabbedPage tabs)
        {
            // Children[1] is the map tab; Children[0] is the unit list that Ui.Choose opens.
            Phone.Run(() => tabs.CurrentPage = tabs.Children[1]);
            var page = Ui.Top<PageMap>(tabs);
            var vm = (ViewModelMap)page.BindingContext;
            // Fails if the platform made any renderer other than CustomMapRenderer for the map.
            var renderer = Assert.IsType<CustomMapRenderer>(Phone.Run(() => Platform.GetRenderer(vm.Map)));
            // NativeMap may still be null, hence the null-conditional. The count fixes the demo
            // data at four positioned units, so changing the seeded units breaks every test that
            // opens the map.
            Ui.WaitUntil(() => renderer.NativeMap?.Markers.Count == 4, "the markers");
            return (vm, renderer.NativeMap, page);
        }

        [Fact]
        public void ShowsAMarkerPerUnitAndDrawsTheChosenRoute()
        {
            var (vm, map, _) = OpenMap(Ui.LogIn());
            // Units without a latitude get no marker. Keys are descriptions, which must therefore
            // be unique for ToDictionary.
            var expected = app.Demo.Units.Where(u => u.Lat != null).ToDictionary(u => u.Desc);
            Assert.Equal(expected.Keys.OrderBy(d => d), map.Markers.Select(m => m.Title).OrderBy(d => d));
            foreach (var marker in map.Markers)
            {
                // Positions are compared to six decimal places.
                Assert.Equal(expected[marker.Title].Lat.Value, marker.Position.Latitude, 6);
                Assert.Equal(expected[marker.Title].Lon.Value, marker.Position.Longitude, 6);
            }
            var region = vm.Map.LastMoveToRegion;
            // The region is centred on the middle of the units' bounding box: latitudes 55.0 and
            // 56.0 give a centre of 55.5.
            Assert.Equal((expected.Values.Min(u => u.Lat.Value) + expected.Values.Max(u => u.Lat.Value)) / 2, region.Center.Latitude, 6);
            Assert.Equal((expected.Values.Min(u => u.Lon.Value) + expected.Values.Max(u => u.Lon.Value)) / 2, region.Center.Longitude, 6);
            // Blue for the unit the user is registered in, green for ignition on, red otherwise. The
            // markers came before the user's unit was known; the next units update marks it.
            Ui.WaitUntil(() => vm.Map.CurrentUserInUnitID == "1001", "the user's unit");
            Phone.Run(() => Shared.Services.Service.Instance.ForceUpdateUnitList(true));
            // Hue 240 is blue. The next assert puts every other marker at hue 0, red, so no other
            // demo unit may have its ignition on.
            Ui.WaitUntil(() => map.Markers.Any(m => m.Title == "Varebil 1" && m.Icon.Hue == 240), "the user's unit marked");
            Assert.Equal(240, map.Markers.Single(m => m.Title == "Varebil 1").Icon.Hue);
            Assert.All(map.Markers.Where(m => m.Title != "Varebil 1"), m => Assert.Equal(0, m.Icon.Hue));

            Phone.Run(() => vm.ShowRoutesCommand.Execute(null));
            Ui.WaitUntil(() => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() is RouteSelectPage, "the route picker");
            var routes = (ViewModelRoutes)Application.Current.MainPage.Navigation.ModalStack.Last().BindingContext;
            // The picker starts with the app's no-route entry, followed by the server's routes in
            // server order.
            Assert.Equal(new[] { Ui.T("select_no_route"), "Rute Nord", "Rute Vest" }, routes.Routes.Select(r => r.Name));
            // Added straight to the server's data, reusing the first route's KML; refresh must
            // fetch it without reopening the picker.
            app.Demo.Routes.Add(new TrackingServer.Route { Id = 3, Name = "Rute Syd", Kml = app.Demo.Routes[0].Kml });
            Phone.Run(() => routes.RefreshCommand.Execute(null));
            Ui.WaitUntil(() => routes.Routes.Select(r => r.Name).SequenceEqual(new[] { Ui.T("select_no_route"), "Rute Nord", "Rute Vest", "Rute Syd" }), "the new route");
            // Index 2 is "Rute Vest", because index 0 is the no-route entry.
            Phone.Run(() => routes.ItemClickedCommand.Execute(routes.Routes[2]));
            Ui.WaitUntil(() => map.Polylines.Count == 1, "the route");
            XNamespace kml = "http://earth.google.com/kml/2.1";
            // KML lists space-separated "lon,lat[,alt]" tuples under this exact namespace. The
            // tuples are swapped to (lat, lon) to match the polyline, so "12.5,55.7,0" becomes
            // (55.7, 12.5).
            var points = XDocument.Parse(app.Demo.Routes.Single(r => r.Name == "Rute Vest").Kml).Descendants(kml + "coordinates").Single().Value
                .Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(','));
            Assert.Equal(points.Select(p => (double.Parse(p[1], CultureInfo.InvariantCulture), double.Parse(p[0], CultureInfo.InvariantCulture))),
                map.Polylines.Single().Points.Select(p => (p.Latitude, p.Longitude)));

            Phone.Run(() => vm.ShowRoutesCommand.Execute(null));
            Ui.WaitUntil(() => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() is RouteSelectPage, "the route picker");
            routes = (ViewModelRoutes)Application.Current.MainPage.Navigation.ModalStack.Last().BindingContext;
            // Picking the no-route entry must remove the drawn polyline.
            Phone.Run(() => routes.ItemClickedCommand.Execute(routes.Routes[0]));
            Ui.WaitUntil(() => map.Polylines.Count == 0, "the route to go");
            Assert.Empty(Phone.Crashes);
            // Restarted so the added route does not reach later tests.
            app.RestartServer();
        }

        [Fact]
        public async Task ARouteChosenBeforeTheMapIsReadyIsDrawnOnceItIs()
        {
            var tabs = Ui.LogIn();
            var route = Phone.Run(() => Service.Instance.Routes.First());
            // The route's KML is loaded outside Phone.Run before the map takes part.
            await Task.Run(() => Service.Instance.GetKML(route));
            var vm = Phone.Run(() => (ViewModelMap)((NavigationPage)tabs.Children[1]).CurrentPage.BindingContext);
            Phone.Run(() =>
            {
                tabs.CurrentPage = tabs.Children[1];
                // ShowRoute is set in the same run that first shows the tab, so the renderer must
                // draw the route once its NativeMap appears.
                vm.Map.ShowRoute = route;
            });
            var renderer = (CustomMapRenderer)Phone.Run(() => Platform.GetRenderer(vm.Map));
            Ui.WaitUntil(() => renderer.NativeMap?.Polylines.Count == 1, "the route");
        }

        [Fact]
        public void LoggingInAgainLeavesTheOldMapAlone()
        {
            // A second login makes new tabs and a new map; the old GoogleMap's markers are copied
            // to show that later updates leave them alone.
            var oldMap = OpenMap(Ui.LogIn()).Item2;
            var map = OpenMap(Ui.LogIn()).Item2;
            var oldMarkers = oldMap.Markers.ToList();
            var marker = map.Markers[0];
            Phone.Run(() => Service.Instance.ForceUpdateUnitList(true));
            // The new map dropping its first marker shows the forced update has been applied
            // before the old map is checked.
            Ui.WaitUntil(() => !map.Markers.Contains(marker), "the new map's markers");
            Assert.Equal(oldMarkers, oldMap.Markers);
        }

        [Fact]
        public void ShowOnMapLeavesOneMarkerWhoseInfoWindowStartsNavigation()
        {
            var tabs = Ui.LogIn();
            var (vm, map, _) = OpenMap(tabs);
            // Show-on-map from the unit list narrows the map to that unit's single marker.
            Ui.Choose(tabs, "1003", "unitlist_action_showonmap");
            Ui.WaitUntil(() => map.Markers.Count == 1, "one marker");
            var marker = map.Markers.Single();
            Assert.Equal("Trailer 3", marker.Title);
            // A marker click must open its info window; an info-window click starts the navigation
            // intent.
            Phone.Run(() => map.ClickMarker(marker));
            Assert.True(marker.IsInfoWindowShown);
            Phone.Run(() => map.ClickInfoWindow(marker));
            var intent = Phone.StartedIntents.Single();
            var unit = app.Demo.Units.Single(u => u.Id == "1003");
            // Invariant culture keeps a dot as decimal separator; "mode=d" asks Google Maps for
            // driving navigation, and the intent is addressed to its package.
            Assert.Equal(string.Format(CultureInfo.InvariantCulture, "google.navigation:q={0},{1}&mode=d", unit.Lat, unit.Lon), intent.Data.ToString());
            Assert.Equal("com.google.android.apps.maps", intent.Package);
        }

        [Fact]
        public void TheCurrentMapTypesItemIsDisabled()
        {
            var (vm, _, page) = OpenMap(Ui.LogIn());
            var satellite = page.FindByName<ToolbarItem>("toolbarSatellite");
            // Street is the starting type, so its item starts disabled; choosing satellite swaps
            // which item is disabled.
            Assert.False(Phone.Run(() => page.FindByName<ToolbarItem>("toolbarStreet").IsEnabled));
            Phone.Run(() => satellite.Command.Execute(satellite.CommandParameter));
            Assert.Equal(MapType.Satellite, vm.Map.MapType);
            Assert.False(Phone.Run(() => satellite.IsEnabled));
            Assert.True(Phone.Run(() => page.FindByName<ToolbarItem>("toolbarStreet").IsEnabled));
        }
    }
}
