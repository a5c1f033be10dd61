/*
 * Lists the routes a user can choose from, headed by an entry with a null Route and the translated
 * no-route label, followed by one wrapper per route in the service's Routes. Tapping an entry
 * raises OnRouteSelected with its route, which is null for the first entry. Refresh reloads the
 * service's routes and rebuilds every entry after the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Model;
using System.Collections.ObjectModel;
using Xamarin.Forms;


namespace Shared.ViewModels
{
    public class ViewModelRoutes : ViewModelBase
    {
        private ObservableCollection<RouteWrapper> routes;

        public ObservableCollection<RouteWrapper> Routes { get { return routes; } }

        public EventHandler<Route> OnRouteSelected;


        private Command itemClickedCommand;

        public Command ItemClickedCommand
        {
            // Always executable; the parameter is expected to be the tapped RouteWrapper.
            get { return itemClickedCommand ?? (itemClickedCommand = new Command(ItemClickedCommandExecute, obj => true)); }
        }

        private void ItemClickedCommandExecute(object obj)
        {
            var o = obj as RouteWrapper;
            // The no-route entry passes null to handlers.
            OnRouteSelected?.Invoke(this, o.Route);
        }



        #region REFRESHING

        private Command refreshCommand;
        private bool isRefreshing;

        public Command RefreshCommand
        {
            get { return refreshCommand ?? (refreshCommand = new Command(RefreshCommandExecute, obj => !IsRefreshing)); }
        }

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                if (value != isRefreshing)
                {
                    isRefreshing = value;
                    // The notification and the CanExecute re-query are posted to the main thread,
                    // so the flag can be changed from any thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        OnPropertyChanged(nameof(IsRefreshing));
                        RefreshCommand.ChangeCanExecute();
                    });
                }
            }
        }

        private async void RefreshCommandExecute(object obj)
        {
            // Taps during a reload are ignored.
            if (IsRefreshing)
                return;

            IsRefreshing = true;
            // The reloaded routes replace those shown, behind the no-route entry.
            await Services.Service.Instance.GetRoutes();
            // Removing from index 1 onward keeps the no-route entry at index 0.
            while (routes.Count > 1)
                routes.RemoveAt(1);
            foreach (Route r in Services.Service.Instance.Routes)
                routes.Add(new RouteWrapper(r, r.Name));
            IsRefreshing = false;
        }



        #endregion

        public ViewModelRoutes()
        {
            List<RouteWrapper> rs = new List<RouteWrapper>();
            // Index 0 always holds the null route.
            rs.Add(new RouteWrapper(null, Pages.TranslateExtension.Translate("select_no_route")));
            rs.AddRange(Services.Service.Instance.Routes.Select(r=> new RouteWrapper(r, r.Name)));

           routes = new ObservableCollection<RouteWrapper>(rs);
        }
    }


    /// <summary>
    /// Pairs a route with its display text, so the placeholder entry can have a name without having
    /// a route.
    /// </summary>
    public class RouteWrapper
    {
        public string Name { get; set; }
        public Route Route { get; set; }


        public RouteWrapper(Route route, string name)
        {
            Name = name;
            Route = route;
        }
    }
}
