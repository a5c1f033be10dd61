/*
 * A binding converter that picks one of two configurable colours by how old a time is.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Shared.Pages.Converters
{
    /// <summary>
    /// WarningColor for a local DateTime more than a day old, else NormalColor.
    /// </summary>
    public class GmtTimeOlderColor : IValueConverter
    {
        public Color NormalColor { get; set; }
        public Color WarningColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed DateTime or the cast throws. It is compared with local Now
            // and the test is strictly greater: a time 25 hours ago gives WarningColor, exactly 24
            // hours gives NormalColor.
            return DateTime.Now - (DateTime)value > TimeSpan.FromDays(1) ? WarningColor : NormalColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
