/*
 * Builds the map view and keeps its pins in step with the units held by Service.Instance. Service
 * updates arrive through Units_Updated, which rebuilds every pin on Android or iOS and can then
 * fit the map to the pins with GetcenterPositionFromPins. Setting ShowUnit narrows the pins to one
 * unit and recenters. A route icon over the map opens a modal route picker, and the chosen route's
 * KML is fetched once and then drawn. Page must be assigned before the route picker is used,
 * because both the push and the pop go through Page.Navigation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Shared.Model;

#region
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Shared.Pages;
using Shared.Pages.Components;
using System.Runtime.CompilerServices;
using Shared.Services;
using Shared.Daos;
using Shared.Interfaces;
#endregion
namespace Shared.ViewModels
{
    public class ViewModelMap : ViewModelBase
    {
        private Unit showunit;

        private Command click_MapType;
        private bool hasRoutes;
        private bool isBusy;
        private Command showRoutesCommand;

        public PageMap Page { get; internal set; }
        public CustomMap Map { get; private set; }
        public View View { get; private set; }
        /// <summary>
        /// Setting ShowUnit rebuilds the pins with centering on. A null value shows all units, and
        /// any other value keeps only units with the same Id. No PropertyChanged is raised.
        /// </summary>
        public Unit ShowUnit { 
            get => showunit; 
            set {
                showunit = value;
                 Units_Updated(true);
               
            }
        }
        public Command Click_MapType
        {
            // The command is made on first read. Its canExecute turns off the button for the map
            // type now shown. If the cast fails, for example on a null parameter, the catch leaves
            // the button enabled.
            get =>
                   click_MapType ??
                  (click_MapType = new Command(execute: Click_MapTypeExecute, canExecute: (p) =>
                  {
                      var enabled = true;
                      try
                      {
                          enabled = (MapType)p != Map.MapType;
                      }
                      catch
                      {
                      }

                      return enabled;
                  }));
        }

        public void Click_MapTypeExecute(object param)
        {
                MapType 
                    mt = (MapType) param;
                Map.MapType = mt;
                // Re-checking canExecute turns the button for the old type back on and turns off
                // the one for the new type.
                Click_MapType.ChangeCanExecute();
        }

        public bool HasRoutes {
            get => hasRoutes;
            set {
                hasRoutes = value;
                OnPropertyChanged(nameof(HasRoutes));
            }
        }

        public bool IsBusy {
            get => isBusy;
            set {
                isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public ViewModelMap()
        {
            Map = new CustomMap(MapSpan.FromCenterAndRadius(
              new Position(55.9492, 10.92041), Distance.FromKilometers(50)))
            {
                IsShowingUser = true,
                MapType = MapType.Street
            };
            // Tapping the icon runs ShowRoutesCommand with a null parameter.
            Image popuupIcon = new Image { Source = ImageSource.FromFile("icon_route.png"), Margin = new Thickness(20,20,0,0)};
            TapGestureRecognizer tg = new TapGestureRecognizer();
            tg.Tapped += (s, e) => ShowRoutesCommand.Execute(null);
            popuupIcon.GestureRecognizers.Add(tg);

            
            popuupIcon.VerticalOptions = LayoutOptions.Start;
            popuupIcon.HorizontalOptions = LayoutOptions.Start;
            Grid g = new Grid();
            g.Children.Add(Map);
            // The map is always the Grid's first child. The icon is added after it, so it sits on
            // top, and only when the routes setting is on.
            if(DependencyService.Get<ISettings>().IsRoutesEnabled)
            g.Children.Add(popuupIcon);
            
            View = g;

            // HasRoutes is computed only here, from the route count at the time the view model is
            // built.
            HasRoutes = Service.Instance.Routes.Count > 0;

            // Service updates use centerMap = false, so pins are redrawn without moving the map.
            // The service holds only the newest map's handler, so a replaced map is let go.
            Service.Instance.UnitsUpdated = Units_Updated;

        }

        public Command ShowRoutesCommand
        {
            get
            {
                return showRoutesCommand ?? (showRoutesCommand = new Command(ShowRoutesCommandExecute, (obj) => true));
            }
        }

        private async void ShowRoutesCommandExecute(object obj)
        {
            ViewModelRoutes vm = new ViewModelRoutes();
            // After the modal closes, a route without KML has its KML fetched first. Any other
            // value, including null, goes straight to Map.ShowRoute.
            vm.OnRouteSelected += async (sender, route) =>
            {
                await Page.Navigation.PopModalAsync();

                if(route != null && route.KML == null)
                {
                    // draw routestuff....
                    Task task = new Task(() => {
                        // The started task only posts work to the main thread. IsBusy stays true
                        // while awaiting GetKML. Storing the result in route.KML lets a later pick
                        // of the same route skip the fetch.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                        {
                            IsBusy = true;
                            route.KML = await Service.Instance.GetKML(route);
                            Map.ShowRoute = route;
                            IsBusy = false;
                        });
                    });

                    task.Start();
                } else
                Map.ShowRoute = route;
            };
            RouteSelectPage rp = new RouteSelectPage(vm);
            // The route page is pushed as a modal without animation.
            await Page.Navigation.PushModalAsync(rp, false);

        }
    
        public async void UpdateUserIsCurrentInUnit()
        {
            Dao.RemoteStateResponse result = await Service.Instance.GetRemoteStatus();
            // A null result leaves CurrentUserInUnitID null.
            Map.CurrentUserInUnitID = result?.UnitID;
        }

        private async void UpdateUnitAndroid(bool centerMap = false)
        {
            // The clear and refill happen between BatchBegin and BatchCommit, with
            // AndroidBatchCommit called just before BatchCommit.
            Map.BatchBegin();

            // The lock on Map.Pins keeps the clear and refill from interleaving with other code
            // that locks the same collection.
            lock (Map.Pins)
            {
                Map.Pins.Clear();

                // Units with Lat at or below -90 or Lon at or below -180 get no pin. If no unit
                // matches ShowUnit's Id, the list stays empty and centering falls back to the
                // default region.
                foreach (Unit u in
                                  ShowUnit == null ? Service.Instance.Units.Where(u => u.UnitPosition.Lat > -90 && u.UnitPosition.Lon > -180) : Service.Instance.Units.Where(unit => unit.Id == ShowUnit.Id)
                              )
                {
                    Pin pin = new Pin();
                    // Address and position are bound through BindingContext to the unit, while
                    // Label is copied from Desc once, when the pin is built.
                    pin.SetBinding(Pin.AddressProperty, new Binding("UnitPosition.LocationString"));
                    pin.SetBinding(Pin.PositionProperty, new Binding("UnitPosition.Position"));
                    pin.Label = u.Desc;
                    pin.BindingContext = u;
                    Map.Pins.Add(pin);
                }
                if (centerMap)
                {
                    GetcenterPositionFromPins();
                }
            }

            Map.AndroidBatchCommit();

            Map.BatchCommit();
        }

        private void Units_Updated(bool centerMap = false)
        {
            // Only Android and iOS draw pins. On every other platform an update does nothing.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    // Pins needs to be added to map via main thread, a bit slower and will lock up map....
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UpdateUnitAndroid(centerMap);
                    });
                    break;
                case Device.GTK:
                    break;
                case Device.iOS:
                    // On iOS the pins are rebuilt on the calling thread, with no dispatch and no
                    // lock.
                    Map.BatchBegin();
                    Map.Pins.Clear();
                    foreach (Unit u in 
                       ShowUnit == null ? Service.Instance.Units.Where(u => u.UnitPosition.Lat > -90 && u.UnitPosition.Lon > -180) : Service.Instance.Units.Where(unit => unit.Id == ShowUnit.Id)
                   )
                    {
                        Pin pin = new Pin();
                        pin.SetBinding(Pin.AddressProperty, new Binding("UnitPosition.LocationString"));
                        pin.SetBinding(Pin.PositionProperty, new Binding("UnitPosition.Position"));
                        pin.Label = u.Desc;
                        pin.BindingContext = u;
                        Map.Pins.Add(pin);
                    }
                    if (centerMap)
                    {
                        GetcenterPositionFromPins();
                    }
                    Map.BatchCommit();
                    break;
                case Device.macOS:
                    break;
                case Device.Tizen:
                    break;
                case Device.UWP:
                    break;
                case Device.WPF:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The returned task completes after the action has run on the main thread, or faults with
        /// the action's exception.
        /// </summary>
        public Task BeginInvokeOnMainThreadAsync(Action action)
        {
            var tcs = new TaskCompletionSource<object>();
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                    tcs.SetResult(null);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            return tcs.Task;
        }




        /// <summary>
        /// Get the center point regarding all pins, calculate distance and move map there
        /// </summary>
        private void GetcenterPositionFromPins()
        {
            if (Map.Pins.Count == 0)
            {
                // With no pins, the map moves to the default center with a 100 km radius.
                var mapSpan = MapSpan.FromCenterAndRadius(
             new Position(55.9492, 10.92041), Distance.FromKilometers(100));
                Map.MoveToRegion(mapSpan);
                return;
            }
            if (Map.Pins.Count == 1)
            {
                // can't calculate distance, when there is 1 pin, so zoom it to street view and center it.
                int zoom = 14;
                // For zoom 14 the span is 360 / 2^14 = 360 / 16384, about 0.022 degrees, in both
                // latitude and longitude.
                double longitudedelta = 360.0 / Math.Pow(2, zoom);
                var mapSpan = new MapSpan(Map.Pins[0].Position, longitudedelta, longitudedelta);
                Map.MoveToRegion(mapSpan);
                return;
        }
                
            // The bounds start at the opposite extremes, so the first pin sets all four.
            double min_lat = double.MaxValue;
            double min_lon = double.MaxValue;
            double max_lat = double.MinValue;
            double max_long = double.MinValue;
            foreach (Pin p in Map.Pins)
            {
                var lat = p.Position.Latitude;
                var lon = p.Position.Longitude;

                max_lat = Math.Max(lat, max_lat);
                min_lat = Math.Min(lat, min_lat);
                max_long = Math.Max(lon, max_long);
                min_lon = Math.Min(lon, min_lon);
            }
            if (min_lat != double.MaxValue &&
                min_lon != double.MaxValue &&
                max_lat != double.MinValue &&
                max_long != double.MinValue)
            {
                // The center is the midpoint of the bounding box. For example, latitudes 55 and 57
                // give 56.
                var center_lat = (min_lat + max_lat) / 2;
                var center_long = (min_lon + max_long) / 2;


                // Calculate distance between extremetities
                var theta = max_long - min_lon;
                // This is the spherical law of cosines for the angle between the corners (min_lat,
                // min_lon) and (max_lat, max_long). The clamp to [-1, 1] keeps rounding error from
                // making Acos return NaN.
                var distance = Math.Sin(deg2rad(min_lat)) * Math.Sin(deg2rad(max_lat)) + Math.Cos(deg2rad(min_lat)) * Math.Cos(deg2rad(max_lat)) * Math.Cos(deg2rad(theta));
                distance = Math.Acos(Math.Max(-1.0, Math.Min(1.0, distance)));
                distance = rad2deg(distance);
                // Degrees times 60 gives nautical miles, times 1.1515 gives statute miles, and
                // times 1.609344 gives km. For 1 degree: 60 × 1.1515 = 69.09 miles, about 111.2
                // km.
                distance = distance * 60 * 1.1515;
                distance = distance * 1.609344;
                distance = Math.Abs(distance);
                // The radius is half the corner-to-corner distance, so both corners lie about one
                // radius from the center.
                var mapSpan = MapSpan.FromCenterAndRadius(
                new Position(center_lat, center_long), Distance.FromKilometers(distance/2));
                Map.MoveToRegion(mapSpan);
            }
        }
       private double rad2deg(double rad)
        {
            return ((rad * 180) / (Math.PI));
        }
        private double deg2rad(double deg)
        {
            return ((deg * Math.PI) / (180));
        }
    }

}
