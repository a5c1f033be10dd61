/*
 * A list cell bound to a Unit that exposes computed display values: the position time text, a
 * color for that time, and a color from the satellite count. Each value is produced by creating a
 * converter on every read. The cell subscribes to the current unit's PropertyChanged and re-raises
 * each event on itself as "Unit.<name>". The two bindable color properties supply the normal and
 * warning colors to the converters.
 */
namespace Shared.Pages.Components
{
    using Shared.Pages.Converters;
    using Shared.Services;
    using Xamarin.Forms;

    public class NativeCell : ViewCell 
	{   
		public static readonly BindableProperty UnitProperty =
			BindableProperty.Create("Unit", typeof(Shared.Model.Unit), typeof(NativeCell), propertyChanged: UnitChanged);
		
		public Shared.Model.Unit Unit
		{
			get => (Shared.Model.Unit)this.GetValue(UnitProperty);
			set => this.SetValue(UnitProperty, value);
		}
		static void UnitChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// Runs however the unit is set, a binding included. Detach from the previous unit
			// first, so an old unit no longer raises notifications through this cell.
			var cell = (NativeCell)bindable;
			if(oldValue is Shared.Model.Unit oldUnit)
				oldUnit.PropertyChanged -= cell.UnitPropertyChanged;
			if(newValue is Shared.Model.Unit newUnit)
				newUnit.PropertyChanged += cell.UnitPropertyChanged;
		}
		void UnitPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A UnitPosition "Updated" that Unit forwards as "UnitPosition" arrives here as
			// "Unit.UnitPosition".
			OnPropertyChanged($"Unit.{e.PropertyName}");
		}
        #region TextColor
        /// <summary>
        /// Unless set in XAML or code, this and TextWarningColor hold the default Color value,
        /// which the converters then receive.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            "TextColor",
            typeof(Color),
            typeof(NativeCell),
            new Color());
        
        public Color TextColor
        {
            get => (Color)this.GetValue(TextColorProperty);
            set => this.SetValue(TextColorProperty, value);
        }

        #endregion
        
        #region TextWarningColor
        
        public static readonly BindableProperty TextWarningColorProperty = BindableProperty.Create(
            "TextWarningColor",
            typeof(Color),
            typeof(NativeCell),
            new Color());
                
        
        public Color TextWarningColor
        {
            get => (Color)this.GetValue(TextWarningColorProperty);
            set => this.SetValue(TextWarningColorProperty, value);
        }

        #endregion
    
        public string GmtTime
        {
            get
            {
                // With no unit bound, an empty string is returned and the converter is skipped.
                if(Unit == null)
                    return "";
                var converter = new GmtToCurrentTime();
                // Assumes a bound unit always has a UnitPosition; the app's CultureInfo from
                // Service is passed to the converter.
                return (string) converter.Convert(Unit.UnitPosition.GmtTime, typeof(string), null, Service.Instance.CultureInfo);
            }
        }
        public Color GmtTimeColor
        {
            get
            {
                if(Unit == null)
                    return default(Color);
                // The converter is rebuilt on each read, so later changes to TextColor or
                // TextWarningColor take effect the next time this is read.
                var converter = new GmtTimeOlderColor { NormalColor = this.TextColor, WarningColor = this.TextWarningColor};
                return (Color) converter.Convert(Unit.UnitPosition.GmtTime, typeof(Color), null, Service.Instance.CultureInfo);
            }
        }
        public Color SatelliteColor
        {
            get
            {
                if(Unit == null)
                    return default(Color);
                // The normal color comes from the ISettings service found through
                // DependencyService, not from TextColor, while ZeroColor uses TextWarningColor.
                var converter = new SatelliteToColorConverter { NormalColor = DependencyService.Get<Interfaces.ISettings>().GetTextColor(), ZeroColor = this.TextWarningColor };
                return (Color) converter.Convert(Unit.Status.Sat, typeof(Color), null, Service.Instance.CultureInfo);
            }
        }
	}
}
