// Stands in for Google Play Services maps (Android.Gms.Maps, Android.Gms.Maps.Model). The map
// keeps its markers and polylines; ClickMarker and ClickInfoWindow (stand-in only) are a user's taps.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.StandIn;
using Android.Views;

namespace Android.Gms.Maps
{
    public class MapView(Context context) : ViewGroup(context);

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool MapToolbarEnabled { get; set; } = true;
        public bool CompassEnabled { get; set; } = true;
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        readonly List<Marker> markers = new List<Marker>();
        readonly List<Polyline> polylines = new List<Polyline>();
        IOnMarkerClickListener markerClickListener;

        internal GoogleMap()
        {
        }

        public UiSettings UiSettings { get; } = new UiSettings();

        public bool MyLocationEnabled { get; set; }

        // Stand-in only: what the map shows.
        public IReadOnlyList<Marker> Markers => markers.ToArray();
        public IReadOnlyList<Polyline> Polylines => polylines.ToArray();
        internal IInfoWindowAdapter InfoWindowAdapter { get; private set; }

        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options);
            markers.Add(marker);
            return marker;
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            var polyline = new Polyline(this, options);
            polylines.Add(polyline);
            return polyline;
        }

        internal void Remove(Polyline polyline) => polylines.Remove(polyline);

        public void Clear()
        {
            markers.Clear();
            polylines.Clear();
        }

        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => InfoWindowAdapter = adapter;

        public void SetOnMarkerClickListener(IOnMarkerClickListener listener) => markerClickListener = listener;

        /// <summary>Stand-in only: taps the marker; unless a handler takes the tap its info window opens.</summary>
        public void ClickMarker(Marker marker)
        {
            Phone.Input(() =>
            {
                var handled = false;
                if (MarkerClick != null)
                {
                    var args = new MarkerClickEventArgs(marker);
                    MarkerClick(this, args);
                    handled = args.Handled;
                }
                else if (markerClickListener != null)
                    handled = markerClickListener.OnMarkerClick(marker);
                if (!handled)
                    marker.ShowInfoWindow();
            });
        }

        /// <summary>Stand-in only: taps the marker's info window.</summary>
        public void ClickInfoWindow(Marker marker)
        {
            Phone.Input(() => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(marker)));
        }

        public interface IInfoWindowAdapter
        {
            View GetInfoContents(Marker marker);
            View GetInfoWindow(Marker marker);
        }

        public interface IOnMarkerClickListener
        {
            bool OnMarkerClick(Marker marker);
        }

        public class MarkerClickEventArgs(Marker marker) : EventArgs
        {
            public Marker Marker { get; } = marker;

            public bool Handled { get; set; } = true;
        }

        public class InfoWindowClickEventArgs(Marker marker) : EventArgs
        {
            public Marker Marker { get; } = marker;
        }
    }
}

namespace Android.Gms.Maps.Model
{
    /// <summary>
    /// Values are kept as given; the Maps API clamps latitude to between -90 and 90 and wraps
    /// longitude into -180 to 180.
    /// </summary>
    public sealed class LatLng(double latitude, double longitude) : Java.Lang.Object
    {
        public double Latitude { get; } = latitude;

        public double Longitude { get; } = longitude;

        public override string ToString() => $"lat/lng: ({Latitude},{Longitude})";
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(float hue) => Hue = hue;

        /// <summary>Stand-in only: the default marker's hue.</summary>
        public float Hue { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor(hue);
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng position)
        {
            Position = position;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetSnippet(string snippet)
        {
            Snippet = snippet;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor icon)
        {
            Icon = icon;
            return this;
        }
    }

    public sealed class Marker : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Marker(GoogleMap map, MarkerOptions options)
        {
            this.map = map;
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon;
        }

        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }

        /// <summary>Stand-in only: the icon last set.</summary>
        public BitmapDescriptor Icon { get; private set; }

        /// <summary>Stand-in only: the view the info window adapter gave, while it is shown.</summary>
        public Android.Views.View InfoWindow { get; private set; }

        public bool IsInfoWindowShown { get; private set; }

        public void SetIcon(BitmapDescriptor icon) => Icon = icon;

        /// <summary>
        /// Nothing hides the previous marker's window, so several markers can report
        /// IsInfoWindowShown at once, whereas the Maps API shows only one info window at a time.
        /// </summary>
        public void ShowInfoWindow()
        {
            var adapter = map.InfoWindowAdapter;
            InfoWindow = adapter?.GetInfoWindow(this) ?? adapter?.GetInfoContents(this);
            IsInfoWindowShown = true;
        }
    }

    public sealed class PolylineOptions : Java.Lang.Object
    {
        public IList<LatLng> Points { get; } = new List<LatLng>();
        public int Color { get; private set; } = unchecked((int)0xFF000000);
        public float Width { get; private set; } = 10;

        public PolylineOptions Add(LatLng point)
        {
            Points.Add(point);
            return this;
        }

        public PolylineOptions InvokeColor(int color)
        {
            Color = color;
            return this;
        }

        public PolylineOptions InvokeWidth(float width)
        {
            Width = width;
            return this;
        }
    }

    public sealed class Polyline : Java.Lang.Object
    {
        readonly GoogleMap map;

        internal Polyline(GoogleMap map, PolylineOptions options)
        {
            this.map = map;
            Points = new List<LatLng>(options.Points);
            Color = options.Color;
            Width = options.Width;
        }

        public IList<LatLng> Points { get; set; }
        public int Color { get; set; }
        public float Width { get; set; }

        public void Remove() => map.Remove(this);
    }
}
