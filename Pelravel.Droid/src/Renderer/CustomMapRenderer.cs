/*
 * Draws a CustomMap on a native Google map. Each Forms pin becomes a native marker tied to its
 * Unit, and the marker moves or changes colour as that unit's position or status changes.
 * OnMapReady configures the map, checks location permission in the background and calls
 * RepopulateMap. RepopulateMap runs again on each OnAndroidBatchCommit from the Forms map. Each
 * rebuild unsubscribes the old units, clears the markers and the map, rebuilds markers from the
 * pins and redraws the selected route. The info window uses a custom layout, and tapping it asks
 * IDeviceNavigation to navigate to the marker's position.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Shared.Model;
using Pelravel.Droid.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using AP = Android.Widget;
using Application = Android.App.Application;
using ImageButton = Android.Widget.ImageButton;
using Math = System.Math;
using Shared.Pages.Components;
using System.Threading.Tasks;
using Shared.Helper;
using Shared.Interfaces;

[assembly: ExportRenderer(typeof(CustomMap), typeof(Pelravel.Droid.Renderer.CustomMapRenderer))]
namespace Pelravel.Droid.Renderer
{
    /// <summary>
    /// The class is its own info window adapter, so the map calls GetInfoWindow and GetInfoContents
    /// on it whenever a marker's window opens.
    /// </summary>
    public class CustomMapRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter
    {
        /// <summary>
        /// Pairs a native marker with the unit it shows, so a unit's change event can find the
        /// marker to update.
        /// </summary>
        class MarkerBinding
        {
            public Marker Marker { get; set; }

            public Shared.Model.Unit unit { get; set; }
        }

        /// <summary>
        /// The map stays null until OnMapReady runs, and RepopulateMap and AddRoute do nothing
        /// while it is null.
        /// </summary>
        private GoogleMap map;
        private CustomMap formsMap;
        private Polyline polylineRoute;
        private PolylineOptions polylineOptions;

        /// <summary>
        /// Markers is filled by AddMarkers and emptied by Clear, and Unit_PropertyChanged searches
        /// it.
        /// </summary>
        List<MarkerBinding> Markers = new List<MarkerBinding>();

        public CustomMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);

            // Detaching from the old element stops a replaced map from still triggering property
            // and batch handling in this renderer.
            if (e.OldElement != null)
            {
                //Unsubscribe
                e.OldElement.PropertyChanged -= FormsMap_PropertyChanged;
                ((CustomMap)e.OldElement).OnAndroidBatchCommit -= FormsMap_OnAndroidBatchCommit;
            }
            if (e.NewElement != null)
            {
                formsMap = (CustomMap)e.NewElement;
                // The Forms user-location flag is turned off here. The native MyLocationEnabled is
                // switched on instead, once permission is granted.
                formsMap.IsShowingUser = false;
                formsMap.PropertyChanged += this.FormsMap_PropertyChanged;

                formsMap.OnAndroidBatchCommit += FormsMap_OnAndroidBatchCommit;
            }
        }

        private void FormsMap_OnAndroidBatchCommit(object sender, EventArgs e)
        {
            RepopulateMap();
        }

        protected override void Dispose(bool disposing)
        {
            // The batch-commit handler is detached on dispose, so later commits from the Forms map
            // no longer reach this renderer.
            if (disposing && formsMap != null)
                formsMap.OnAndroidBatchCommit -= FormsMap_OnAndroidBatchCommit;
            base.Dispose(disposing);
        }

        #region repetitive but needed code

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            this.map = map;
            map.UiSettings.MapToolbarEnabled = false;
            // Clearing the listener before MarkerClick is subscribed leaves that event as the only
            // click handling; the event itself is carried by the listener.
            map.SetOnMarkerClickListener (null);
            // Marker taps reach HandleMarkerClick through this event.
            map.MarkerClick += HandleMarkerClick;
            map.InfoWindowClick += HandleInfoWindowClick;
            map.UiSettings.CompassEnabled = false;

            map.SetInfoWindowAdapter(this);

            // The permission check and request run on a background task, so OnMapReady does not
            // wait for them. MyLocationEnabled is set on the main thread because the map has to be
            // changed there.
            Task.Factory.StartNew (async () => {

                var haspermission = await CrossPermissions.Current.CheckPermissionStatusAsync (Plugin.Permissions.Abstractions.Permission.LocationWhenInUse);
                if (haspermission != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Plugin.Permissions.Abstractions.Permission.LocationWhenInUse });
                    // Best practice to always check that the key exists
                    if (results.ContainsKey(Permission.LocationWhenInUse))
                        haspermission = results[Permission.LocationWhenInUse];
                }
                if (haspermission == PermissionStatus.Granted)
                    Device.BeginInvokeOnMainThread(() => {
                        map.MyLocationEnabled = true;
                    });
            });
            // The first rebuild happens here, because RepopulateMap returns early until this.map
            // is set.
            RepopulateMap();
        }

        #endregion

        #region Ignore for now

        private void FormsMap_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The existing polyline is removed first, so at most one route is drawn. When
            // ShowRoute becomes null, the old route is removed and nothing new is drawn.
            if (e.PropertyName == "ShowRoute")
            {
                var route = (Element as CustomMap).ShowRoute;
                if (polylineRoute != null)
                {
                    polylineRoute.Remove();
                    polylineRoute = null;
                }
                AddRoute (route); 
            }
        }

        private void AddRoute(Shared.Model.Route route)
        {
            // Before the map is ready nothing is drawn; OnMapReady draws the selected route.
            if (route != null && map != null) {
                // The colour and width come only from the first line. For example, a width of 3
                // becomes a polyline 8 wide.
                polylineOptions = new PolylineOptions();
                var firstLine = route.Lines.FirstOrDefault ();
                if (firstLine != null) {
                    polylineOptions = polylineOptions.InvokeColor ((int)firstLine.Style.Color.ToAndroid ()).InvokeWidth (firstLine.Style.Width + 5);
                }
                // The positions of every line go into one polyline in order, so the end of one
                // line is joined to the start of the next.
                foreach (var line in route.Lines) {
                    foreach (var pos in line.Positions) {
                        polylineOptions.Add (new LatLng (pos.Latitude, pos.Longitude));
                    }
                }
                polylineRoute = map.AddPolyline (polylineOptions);
            }
        }

        private void ItemSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RepopulateMap();
        }

        private void RepopulateMap()
        {
            if (map == null)
                return;
            
            // Listeners have to be removed while Markers still holds the units. Clear then empties
            // both the list and the map, including any route polyline, which is why the route is
            // drawn again last.
            RemoveOldUnitListeners();
            Clear();
            AddMarkers();
            AddRouteIfOneIsSelected();
        }

        private void RemoveOldUnitListeners()
        {
            foreach (var item in Markers)
            {
                item.unit.PropertyChanged -= Unit_PropertyChanged;
            }
        }

        private void Clear()
        {
            Markers.Clear();
            map.Clear();
        }

        private void AddRouteIfOneIsSelected()
        {
            if (formsMap.ShowRoute != null)
            {
                AddRoute(formsMap.ShowRoute);
            }
        }


        private void Unit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is matched by reference against the bound units, and the marker is moved
            // to the unit's new position.
            if (e.PropertyName == nameof(Unit.UnitPosition))
            {
                var m = Markers.FirstOrDefault(m1 => m1.unit == sender);
                if (m != null)
                {
                    m.Marker.Position = PositionHelper.ToLatLng(m.unit.UnitPosition.Position);
                }
            }
            if (e.PropertyName == nameof(Shared.Model.Unit.Status))
            {
                var m1 = Markers.FirstOrDefault(m => m.unit == sender);
                if (m1 != null)
                {
                    float hue = 0;
                    // The hue is 240 for the unit the current user is in, 120 when the ignition is
                    // on, and 0 otherwise. On the default marker these are blue, green and red.
                    if (m1.unit.Id == formsMap.CurrentUserInUnitID)
                        hue = 240;
                    else if (m1.unit.Status.Ignition)
                        hue = 120;
                    m1.Marker.SetIcon(BitmapDescriptorFactory.DefaultMarker(hue));
                }
            }
        }

        /// <summary>
        /// This adds Pins and atthe same time removes them from the Xamarin.Forms CustomMap object.
        /// This means we can add thousands of pins with a much better performance than is otherwise
        /// the case as we do not have to notify the Map of any changes
        /// </summary>
        private void AddMarkers()
        {
            // The loop runs backwards, so RemoveAt(i) never shifts an index the loop has not yet
            // visited. For example, three pins are handled at i = 2, 1 and 0.
            lock (formsMap.Pins)
            {
                for (int i = formsMap.Pins.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        var formsPin = formsMap.Pins[i];

                        var markerBinding = new MarkerBinding();

                        // If the BindingContext is not a Unit, CreateMarker throws and the catch
                        // skips that pin. The failed pin stays in Pins and gets no marker.
                        markerBinding.unit = formsPin.BindingContext as Unit;

                        markerBinding.Marker = CreateMarker(markerBinding.unit);
                        markerBinding.unit.PropertyChanged += Unit_PropertyChanged;

                        Markers.Add(markerBinding);

                        // The pin is removed only after its marker and listener are in place, so a
                        // later rebuild finds only pins added since the last one.
                        formsMap.Pins.RemoveAt(i);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        private Marker CreateMarker(Unit unit)
        {
            MarkerOptions markerOpt = new MarkerOptions();
            // The first position comes from Lat and Lon. Later moves in Unit_PropertyChanged use
            // UnitPosition.Position instead.
            markerOpt.SetPosition(new LatLng(unit.UnitPosition.Lat, unit.UnitPosition.Lon));
            // A null description becomes an empty title.
            markerOpt.SetTitle(unit.Desc ?? "");
            markerOpt.SetSnippet(unit.UnitPosition.LocationString);

            // This uses the same hue rules as the Status branch of Unit_PropertyChanged, so a new
            // marker matches how a status change would colour it.
            float hue = 0;
            if (unit.Id == formsMap.CurrentUserInUnitID)
                hue = 240;
            else if (unit.Status.Ignition)
                hue = 120;
            markerOpt.SetIcon(BitmapDescriptorFactory.DefaultMarker(hue));
            var marker = map.AddMarker(markerOpt);
            return marker;
        }

        #endregion

        #region event handlers

        private void HandleMarkerClick(object sender, GoogleMap.MarkerClickEventArgs e)
        {
            // A tap opens the marker's info window, which holds the title and snippet set in
            // CreateMarker.
            e.Marker.ShowInfoWindow();
        }

        private void HandleInfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            // The position is taken from the tapped marker itself, so navigation targets where the
            // marker is currently shown.
            LatLng p = e.Marker.Position;

            DependencyService.Get<IDeviceNavigation> ().OpenNavigateTo (p.Latitude, p.Longitude);
        }

        #endregion

        /// <summary>
        /// The custom layout shows the marker's title and snippet. When no inflater is available
        /// the method returns null, and the map then uses its default contents.
        /// </summary>
        public Android.Views.View GetInfoContents(Marker marker)
        {
            if ((Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService) is LayoutInflater inflater))
            {
                Android.Views.View view = inflater.Inflate(Resource.Layout.locationmap_infowindow, null);

                TextView infoWindowTitle = view.FindViewById<TextView>(Resource.Id.InfoWindowTitle);
                TextView infoWindowSubtitle = view.FindViewById<TextView>(Resource.Id.InfoWindowSubtitle);
                ImageButton navigateButton = view.FindViewById<ImageButton>(Resource.Id.buttonNavigate);

                if (infoWindowTitle != null)
                {
                    infoWindowTitle.Text = marker.Title;
                }
                if (infoWindowSubtitle != null)
                {
                    infoWindowSubtitle.Text = marker.Snippet;
                }

                return view;
            }
            return null;
        }

        /// <summary>
        /// Returning null keeps the map's default window frame and makes the map ask
        /// GetInfoContents for the inner view.
        /// </summary>
        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }
    }
}
