/*
 * Loads a unit's driving log for a date window and lists its routes, newest first, grouped under
 * "today", "yesterday" or the route's full date. The window ends no later than now and spans at
 * most one month. It starts as the last 14 days, set either by the constructor or by SetUnit, and
 * the refresh command reloads it with the current bounds. Selecting a route opens an action sheet
 * through ShowActionSheet, which lets the user switch the route between private and business or
 * edit its comment. The route is changed locally only when the service answers with code 0.
 * IsRefreshing stops loads from overlapping and drives the refresh command's CanExecute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Model;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using ShareModel = Shared.Model;
using Shared.Services;

namespace Shared.ViewModels
{
    public class ViewModelRouteLog : ViewModelBase
    {
        /// <summary>
        /// Supplied by the view and returns the chosen button's text, which OnSelectRoute matches
        /// against the translated labels below.
        /// </summary>
        public delegate Task<string> ShowActionSheetDelegate(string title, string cancel, string destruction, string[] options);

        /// <summary>
        /// The labels are translated once per type and double as identifiers for the action sheet
        /// result, so the action labels must differ from one another.
        /// </summary>
        static string drivingloglist_action_header = Pages.TranslateExtension.Translate("drivingloglist_action_header");
        static string drivingloglist_action_cancel = Pages.TranslateExtension.Translate("drivingloglist_action_cancel");
        static string drivingloglist_action_save = Pages.TranslateExtension.Translate("drivingloglist_action_save");
        static string drivingloglist_change_to_private = Pages.TranslateExtension.Translate("drivingloglist_change_to_private");
        static string drivingloglist_change_to_business = Pages.TranslateExtension.Translate("drivingloglist_change_to_business");
        static string drivingloglist_edit_comment = Pages.TranslateExtension.Translate("drivingloglist_edit_comment");
        static string string_today = Pages.TranslateExtension.Translate("routelog_today");
        static string string_yesterday = Pages.TranslateExtension.Translate("routelog_yesterday");

        /// <summary>
        /// Must be assigned before SelectedItem gets a non-null route, because OnSelectRoute calls
        /// it without a null check.
        /// </summary>
        public ShowActionSheetDelegate ShowActionSheet;

        public Unit Unit { get; internal set; }

        private DateTime searchStartTime;

        public DateTime SearchStartTime
        {
            get
            {
                return searchStartTime;
            }
            set
            {
                if(searchStartTime != value)
                {
                    // A start later than now is clamped to now, and an end before the start is
                    // pulled up to it. If the window then exceeds a month, the end moves back:
                    // with the end on 20 March and the start set to 1 January, the end becomes 1
                    // February. Backing fields are written directly, so the other setter is not
                    // re-entered.
                    searchStartTime = value > DateTime.Now ? DateTime.Now : value;
                    if(searchEndTime < searchStartTime)
                    {
                        searchEndTime = searchStartTime;
                        OnPropertyChanged("SearchEndTime");
                    }

                    // max 1 month
                    if(SearchStartTime.AddMonths(1) < searchEndTime)
                    {
                        searchEndTime = SearchStartTime.AddMonths(1);
                        OnPropertyChanged("SearchEndTime");
                    }
                    OnPropertyChanged("SearchStartTime");
                }
            }
        }

        /// <summary>
        /// SelectedItem = null re-enters OnSelectRoute with null, which returns at once; the groups
        /// are then cleared and a 14-day window ending now is loaded.
        /// </summary>
        internal async void SetUnit(Unit unit)
        {
            SelectedItem = null;
            RoutesGrouped.Clear();
            Unit = unit;
            SearchEndTime = DateTime.Now;
            SearchStartTime = searchEndTime.AddDays(-14);
            await GetRoutes(SearchStartTime, SearchEndTime);
        }

        private DateTime searchEndTime;

        public DateTime SearchEndTime
        {
            get
            {
                return searchEndTime;
            }
            set
            {
                if(searchEndTime != value)
                {
                    // Mirrors the start setter but moves the start instead: with the start on 1
                    // January and the end set to 15 February, the start becomes 15 January.
                    searchEndTime = value > DateTime.Now ? DateTime.Now : value;
                    if(SearchStartTime > searchEndTime)
                    {
                        searchStartTime = searchEndTime;
                        OnPropertyChanged("SearchStartTime");
                    }

                    // max 1 month
                    if(SearchStartTime.AddMonths(1) < searchEndTime)
                    {
                        searchStartTime = searchEndTime.AddMonths(-1);
                        OnPropertyChanged("SearchStartTime");
                    }
                    OnPropertyChanged("SearchEndTime");
                }
            }
        }

        private LogRoute selectedItem;

        public LogRoute SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (selectedItem != value)
                {
                    // Assigning a route opens its action sheet; OnSelectRoute ends by resetting
                    // this to null, so the same route can be tapped again.
                    selectedItem = value;
                    OnPropertyChanged("SelectedItem");
                    OnSelectRoute(value);
                }
            }
        }

        /// <summary>
        /// GetRoutes replaces the whole collection and then raises the property change itself, so
        /// views rebind to the new instance.
        /// </summary>
        public ObservableCollection<Grouping<string, LogRoute>> RoutesGrouped { get; set; }


        public ViewModelRouteLog(Unit u)
        {
            RoutesGrouped = new ObservableCollection<Grouping<string, LogRoute>>();
            Unit = u;
            // Fields are set directly, so the setters' clamping and notifications are skipped
            // during construction.
            searchEndTime = DateTime.Now;
            searchStartTime = searchEndTime.AddDays(-14);
            // The first load runs without the constructor waiting for it.
            GetRoutes(SearchStartTime, SearchEndTime).ContinueWith(t => {    });
        }

        private async void OnSelectRoute(LogRoute route)
        {
            if(route == null)
            {
                return;
            }

            // The sheet offers one state switch (to business when the route is private, otherwise
            // to private) plus comment editing.
            string[] actions = new List<string>
            {
                route.State == Daos.Dao.RemoteState.PRIVATE ? drivingloglist_change_to_business : drivingloglist_change_to_private,
                drivingloglist_edit_comment
            }.ToArray();

            // A result matching no label, such as cancel, falls through to clearing the selection.
            string result = await ShowActionSheet(drivingloglist_action_header, drivingloglist_action_cancel, null, actions);
            if(result == drivingloglist_change_to_private)
            {
                // If the response code is not 0, the route keeps its old state.
                if((await Services.Service.Instance.SetRouteState(Unit, route.RouteId, Daos.Dao.RemoteState.PRIVATE)).Code == 0)
                {
                    route.State = Daos.Dao.RemoteState.PRIVATE;
                }
            }
            else if(result == drivingloglist_change_to_business)
            {
                if((await Services.Service.Instance.SetRouteState(Unit, route.RouteId, Daos.Dao.RemoteState.BUSINESS)).Code == 0)
                {
                    route.State = Daos.Dao.RemoteState.BUSINESS;
                }
            }
            else if(result == drivingloglist_edit_comment)
            {
                var p = new Pages.Components.EntryPopup(drivingloglist_edit_comment, route.Comment, drivingloglist_action_save, drivingloglist_action_cancel);
                // The comment is saved only when the popup closes, long after the selection was
                // cleared, and only if the save button was pressed; route.Comment changes only on
                // code 0.
                p.PopupClosed += async (object sender, Pages.Components.EntryPopupClosedArgs args) =>
                {
                    if(args.Button == drivingloglist_action_save)
                    {
                        if((await Services.Service.Instance.SetRouteComment(Unit, route.RouteId, args.Text)).Code == 0)
                        {
                            route.Comment = args.Text;
                        }
                    }
                };
                p.Show();
            }

            SelectedItem = null;
        }

        private string GetHeaderText(LogRoute route)
        {
            // Counts calendar days, not elapsed time. A route started at 23:50 yesterday gives 1
            // at 00:10 today and is headed "yesterday".
            switch((DateTime.Now.Date - route.StartLocation.Timestamp.Date).Days)
            {
                case 0:
                    return string_today;
                case 1:
                    return string_yesterday;
                default:
                    return route.FullDate;
            }
        }
        private async Task GetRoutes(DateTime start, DateTime end)
        {
            // A load requested while another is running is dropped, not queued.
            if(IsRefreshing)
            {
                return;
            }

            IsRefreshing = true;
            RefreshCommand.ChangeCanExecute();

            try
            {
                // Sorting comes before grouping, and GroupBy keeps keys in first-seen order, so
                // both the groups and the routes inside each stay newest first.
                var groups = (await Services.Service.Instance.GetRoutes(Unit, start, end)).OrderByDescending(route => route.StartLocation.Timestamp).GroupBy(route => GetHeaderText(route))
                                                                                           .Select(routeGroup => new Grouping<string, LogRoute>(routeGroup.Key, routeGroup));
                RoutesGrouped = new ObservableCollection<Grouping<string, LogRoute>>(groups);

                // An empty result becomes one placeholder group with no routes, so the list shows
                // a header instead of nothing.
                if(RoutesGrouped.Count == 0)
                {
                    RoutesGrouped.Add(new Grouping<string, LogRoute>(Pages.TranslateExtension.Translate("routelog_noresult"), new List<Model.LogRoute>()));
                }
            }
            catch(Service.ResponseException service_ex)
            {
                // A service ResponseException empties the list, and only a login error adds a
                // no-access header. Other exceptions propagate, but the finally block still runs.
                RoutesGrouped = new ObservableCollection<Grouping<string, LogRoute>>();
                if(service_ex.ExceptionCode  == Service.ResponseExceptionCode.ERROR_LOGIN)
                {
                    RoutesGrouped.Add(new Grouping<string, LogRoute>(Pages.TranslateExtension.Translate("routelog_noaccess"), new List<Model.LogRoute>()));
                }

            }
            finally
            {
                // Runs on success and on failure, so the flag is always reset and the command
                // re-enabled.
                OnPropertyChanged("RoutesGrouped");
                IsRefreshing = false;
                RefreshCommand.ChangeCanExecute();
            }
        }


        #region BUSY

        private bool isbusy;

        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                if (isbusy != value)
                {
                    isbusy = value;
                    OnPropertyChanged("IsBusy");
                }
            }
        }

        #endregion
        #region REFRESHING

        private bool isrefreshing;
        public bool IsRefreshing
        {
            get { return isrefreshing; }
            set
            {
                if (isrefreshing != value)
                {
                    isrefreshing = value;
                    OnPropertyChanged("IsRefreshing");
                }
            }
        }

        private Command refreshCommand;

        public Command RefreshCommand
        {
            // Disabled while refreshing; the ChangeCanExecute calls in GetRoutes make bound
            // controls re-query this.
            get { return refreshCommand ?? (refreshCommand = new Command(ExecuteRefreshCommand, () => !IsRefreshing)); }
        }

        private async void ExecuteRefreshCommand()
        {
            await GetRoutes(SearchStartTime, SearchEndTime);
        }



        #endregion
    }

    /// <summary>
    /// A list group whose Key serves as its header. Items are added to the underlying Items list,
    /// which raises no change notifications during construction.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
