// Stand-in for Xamarin.Forms.Maps.Map (the Xamarin.Forms.Maps package is not served here).
// Nothing is drawn: the map keeps its pins, type and the last region it was moved to for a
// platform renderer to read.
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), default(MapType));

        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), default(bool));

        public Map()
        {
            Pins = new ObservableCollection<Pin>();
        }

        public Map(MapSpan region) : this()
        {
            LastMoveToRegion = region;
        }

        public ObservableCollection<Pin> Pins { get; }

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        /// <summary>
        /// The region last asked for, which a renderer moves the native map to.
        /// </summary>
        public MapSpan LastMoveToRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            LastMoveToRegion = mapSpan;
            OnPropertyChanged(nameof(LastMoveToRegion));
        }
    }
}
