using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Shared.Pages.Components
{
    /// <summary>
    /// The map the platform renderer draws: the route shown, the unit the user is registered in,
    /// and a signal that the pins have been rebuilt.
    /// </summary>
    public class CustomMap : RouteMap
    {
        public static readonly BindableProperty ShowRouteProperty = BindableProperty.Create(
            propertyName: nameof(ShowRoute),
            returnType: typeof(Model.Route),
            declaringType: typeof(CustomMap));

        /// <summary>
        /// Null shows no route.
        /// </summary>
        public Model.Route ShowRoute
        {
            get => (Model.Route)GetValue(ShowRouteProperty);
            set => SetValue(ShowRouteProperty, value);
        }

        public static readonly BindableProperty CurrentUserInUnitIDProperty = BindableProperty.Create(
            propertyName: nameof(CurrentUserInUnitID),
            returnType: typeof(string),
            declaringType: typeof(CustomMap));

        /// <summary>
        /// Compared with Unit.Id to mark the user's own unit.
        /// </summary>
        public string CurrentUserInUnitID
        {
            get => (string)GetValue(CurrentUserInUnitIDProperty);
            set => SetValue(CurrentUserInUnitIDProperty, value);
        }

        public event EventHandler OnAndroidBatchCommit;

        public CustomMap(MapSpan mapspan) : base(mapspan)
        {
        }

        /// <summary>
        /// Tells the Android renderer that Pins holds a new set to turn into markers.
        /// </summary>
        public void AndroidBatchCommit()
        {
            OnAndroidBatchCommit?.Invoke(this, EventArgs.Empty);
        }
    }
}
