using System;
using System.Globalization;
using Shared.Daos;
using Xamarin.Forms;

namespace Shared.Pages.Converters
{
    /// <summary>
    /// The business or private text for a Dao.RemoteState. Bound to LogRoute.State, which is
    /// notified where IsBusiness is not.
    /// </summary>
    public class RemoteStateToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return TranslateExtension.Translate((Dao.RemoteState)value == Dao.RemoteState.BUSINESS ? "remotestate_buisness" : "remotestate_private");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
