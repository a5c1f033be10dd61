using System;
using Java.Util;
[assembly: Xamarin.Forms.Dependency(typeof(Cyvilio.Droid.Localize))]
namespace Cyvilio.Droid
{
    public class Localize : Shared.ILocalize
    {
        public System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            // Java locale strings use an underscore, as in en_US, while .NET culture names need a
            // hyphen, as in en-US.
            return new System.Globalization.CultureInfo(Locale.Default.ToString().Replace("_", "-"));
        }
    }
}
