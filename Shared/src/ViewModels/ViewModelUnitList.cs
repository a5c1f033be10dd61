/*
 * Presents the service's shared unit collection and turns a tap on a unit into a navigation
 * request. A tap builds a menu of translated labels and shows it through the page's
 * ShowActionSheet delegate. Map and business switch are always offered; control centre and driving
 * log only when the unit and the settings allow. The returned label is mapped back to a PageType,
 * which is passed with the unit to OnNavigateTo. Pull-to-refresh sets IsRefreshing and asks the
 * service to reload, and the service's recreated-list event clears the flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Shared.Interfaces;
using Shared.Model;
using Shared.Pages;
using Shared.Services;
using Xamarin.Forms;

namespace Shared.ViewModels
{
    /// <summary>
    /// The service's units; a tapped unit opens an action sheet whose choice is sent through
    /// NavigationTo with the unit.
    /// </summary>
    public class ViewModelUnitList : ViewModelBase
    {
        /// <summary>
        /// Supplied by the page; it must be set before a unit is tapped.
        /// </summary>
        public ViewModelRouteLog.ShowActionSheetDelegate ShowActionSheet;

        private Command itemClickCommand;

        /// <summary>
        /// Returns the service's collection itself, so additions and removals made by the service
        /// reach the list without this class raising a change.
        /// </summary>
        public ObservableCollection<Unit> Units { get { return Service.Instance.Units; } }

        public Command ItemClickCommand
        {
            get { return itemClickCommand ?? (itemClickCommand = new Command(ItemClickCommandExecute)); }
        }

        /// <summary>
        /// The subscription holds this instance, so the service's event keeps it alive for as long
        /// as the service lives.
        /// </summary>
        public ViewModelUnitList()
        {
            // The service raises this after a forced reload has replaced the units.
            Service.Instance.OnUnitsListRecreatedUpdated += (s, e) =>
            {
                // Ends the spinner that RefreshCommandExecute started.
                IsRefreshing = false;
            };
        }

        private async void ItemClickCommandExecute(object obj)
        {
            // The command parameter must be a Unit; anything else makes the cast throw.
            Unit unit = (Unit)obj;
            string showOnMap = TranslateExtension.Translate("unitlist_action_showonmap");
            string businessSwitch = TranslateExtension.Translate("unitlist_action_buisinessswitch");
            string controlCenter = TranslateExtension.Translate("unitlist_action_controlcenter");
            string mileageLog = TranslateExtension.Translate("unitlist_action_milagelog");

            // These two actions are offered for every unit.
            List<string> actions = new List<string> { showOnMap, businessSwitch };
            // Control centre needs both the unit's flag and the platform setting. For example, a
            // setting of true with HasControlCenter false leaves it out.
            if (unit.HasControlCenter && DependencyService.Get<ISettings>().IsControlCentralEnabled)
                actions.Add(controlCenter);
            if (unit.HasDrivingLog)
                actions.Add(mileageLog);

            // The sheet returns the chosen label text; cancelling matches none of them.
            string result = await ShowActionSheet(TranslateExtension.Translate("unitlist_action_header"), TranslateExtension.Translate("unitlist_action_cancel"), null, actions.ToArray());
            // Matching is by label text, so if two keys translated to the same string, the first
            // matching branch would win.
            if (result == showOnMap)
                OnNavigateTo(PageType.MAPSHOWSINGLE, unit);
            else if (result == businessSwitch)
                OnNavigateTo(PageType.BUISINESSSWITCH, unit);
            else if (result == controlCenter)
                OnNavigateTo(PageType.CONTROLCENTER, unit);
            else if (result == mileageLog)
                OnNavigateTo(PageType.MILAGELOG, unit);
        }

        #region REFRESHING

        private bool isRefreshing;
        private Command refreshCommand;

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                if (isRefreshing != value)
                {
                    isRefreshing = value;
                    OnPropertyChanged("IsRefreshing");
                }
            }
        }

        public Command RefreshCommand
        {
            get { return refreshCommand ?? (refreshCommand = new Command(RefreshCommandExecute)); }
        }

        private void RefreshCommandExecute()
        {
            // Set first, so the view shows the spinner until the service's event clears it.
            IsRefreshing = true;
            Service.Instance.ForceUpdateUnitList(true);
        }

        #endregion
    }
}
