/*
 * A Map subclass that adds a bindable Route property of type ImageEntryImage, so XAML can bind a
 * value to the map; the shown class only stores that value and never reads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Shared.Pages.Components
{
    public class RouteMap : Map
    {
        #region Bindable Binding Image

        public static readonly BindableProperty RouteProperty =
  BindableProperty.Create(propertyName: nameof(Route),
                          returnType: typeof(ImageEntryImage),
                          declaringType: typeof(RouteMap),
                          defaultValue: default(ImageEntryImage));

        public ImageEntryImage Route
        {
            get { return (ImageEntryImage)GetValue(RouteProperty); }
            set { SetValue(RouteProperty, value); }
        }

        #endregion

        public RouteMap()
        {
        }

        /// <summary>
        /// Passes the initial visible region straight to the base Map.
        /// </summary>
        public RouteMap(MapSpan mapspan) : base(mapspan)
        {
        }
    }
}
