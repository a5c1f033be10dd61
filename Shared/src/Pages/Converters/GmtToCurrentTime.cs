using System;
using System.Globalization;
using Xamarin.Forms;

namespace Shared.Pages.Converters
{
    /// <summary>
    /// Turns a local DateTime into how long ago it was: whole minutes under an hour, hours under a
    /// day, else days, e.g. "5 minutes". An unset time gives "".
    /// </summary>
    public class GmtToCurrentTime : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime time = (DateTime)value;
            if (time == DateTime.MinValue)
                return "";

            TimeSpan age = DateTime.Now - time;
            if (age.TotalHours < 1)
                return Format((int)age.TotalMinutes, "unitlist_minute", "unitlist_minutes");
            if (age.TotalDays < 1)
                return Format((int)age.TotalHours, "unitlist_hour", "unitlist_hours");
            return Format((int)age.TotalDays, "unitlist_day", "unitlist_days");
        }

        private static string Format(int count, string singularKey, string pluralKey)
        {
            return count + " " + TranslateExtension.Translate(count == 1 ? singularKey : pluralKey);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
