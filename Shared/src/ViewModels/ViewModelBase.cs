using Shared.Interfaces;
using Shared.Model;
using Shared.Pages;
using Shared.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace Shared.ViewModels
{
    /// <summary>
    /// Baseclassen for viewmodels
    /// Holder navigationen mellem vyer (regionen #region Navigation) og toolbar-commanden som alle viewmodels arver.
    /// Holder også OnPropertyChanged, som kaldes i setteren på alle properties der skal opdatere deres bindings i viewet.
    /// Følger netværksstatus fra servicen og viser den i HasNoNetwork.
    /// </summary>

    public class ViewModelBase : INotifyPropertyChanged
    {
       

        //Tilføj alt der skal bruges af den fælles Viewmodel her, Fornuftigt at tilføje enhvert init som indeholdes af alle head Viewmodels, så der kun skal skrives i en init
        public ViewModelBase()
        {
            // Every derived view model gets this toolbar command from the base constructor. The
            // parameter must be non-null because ToString is called on it; unknown names do
            // nothing.
            Click_ToolbarItem = new RelayCommand(p => true, p =>
            {
                switch (p.ToString())
                {
                    case "Settings":
                        OnNavigateTo(PageType.SETTINGS);
                        break;

                    case "AllOnMap":
                        OnNavigateTo(PageType.MAPSHOWALL);
                        break;
                    case "UnitList":
                        OnNavigateTo(PageType.UNITLIST);
                        break;
                    default:
                        break;
                }
            });

            // The service singleton keeps a reference to every view model built, through this
            // handler.
            Service.Instance.NetworkAccess += (args) =>
            {
                HasNoNetwork = !args.HasNetworkAccess;
            };

        }

        private bool hasNoNetwork;
        /// <summary>
        /// Notifies only on a real change, so repeated network reports with the same state do not
        /// refresh bindings.
        /// </summary>
        public bool HasNoNetwork { get => hasNoNetwork; set { if (hasNoNetwork != value) {
                    hasNoNetwork = value;
                    OnPropertyChanged("HasNoNetwork");
                } } }



        #region Navigation

        /// <summary>
        /// Alle viewmodels arver denne navigation; NavigationTo sendes ud når der skal skiftes vy
        /// </summary>
        /// 
        public ICommand Click_ToolbarItem { get; protected set; }
        /// <summary>
        /// Carries the target page and an optional unit. Toolbar navigation always sends a null
        /// unit.
        /// </summary>
        public event NavigationToEvent NavigationTo;
        public delegate void NavigationEventHandler(string action);
        /// <summary>
        /// A separate string-based event, raised only through FireOnNavigation.
        /// </summary>
        public event NavigationEventHandler OnNavigation;

        /// <summary>
        /// The setters are private, so the arguments cannot change after construction. Unit stays
        /// null when only a page type is given.
        /// </summary>
        public class NavigateToEventArg
        {
            public PageType PageType { get; private set; }
            public Unit Unit { get; private set; }
            public NavigateToEventArg(PageType pt)
            {
                PageType = pt;
            }
            public NavigateToEventArg(PageType pt, Unit unit) : this(pt)
            {
                Unit = unit;
            }
        }
        public delegate void NavigationToEvent(NavigateToEventArg args);


        /// <summary>
        /// Denne metode navigerer til en anden page ud fra PageType
        /// </summary>
        /// <param name="pt"></param>
        private void OnNavigateTo(PageType pt)
        {
           OnNavigateTo(pt, null); //Lavet unit med null, da den ellers kræver 2 parametere
        }
        protected void OnNavigateTo(PageType pt, Unit unit)
        {
            // With no subscriber the navigation request is dropped without error.
            NavigationTo?.Invoke(new NavigateToEventArg(pt, unit));
        }
        #endregion
        #region iNotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Udløser PropertyChanged for den angivne property
        /// </summary>
        /// <param name="propertyname"></param>
        protected void OnPropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// Udløser OnNavigation-eventet med den angivne handling
        /// </summary>
        /// <param name="action">Handlingen der sendes med eventet</param>

        protected void FireOnNavigation(string action)
        {
            OnNavigation?.Invoke(action);
        }

        

        #endregion

    }
}
