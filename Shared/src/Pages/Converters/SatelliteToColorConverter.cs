/*
 * A binding converter that colours a satellite count, singling out zero.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Shared.Pages.Converters
{
    /// <summary>
    /// ZeroColor for a satellite count of 0, else NormalColor.
    /// </summary>
    public class SatelliteToColorConverter : IValueConverter
    {
        public Color NormalColor { get; set; }
        public Color ZeroColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; null or a long makes the cast throw. Negative counts
            // fall through to NormalColor.
            return (int)value == 0 ? ZeroColor : NormalColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
