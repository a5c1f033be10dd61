using System;
using Java.Util;
[assembly: Xamarin.Forms.Dependency(typeof(Cyvilio.Droid.Localize))]
namespace Cyvilio.Droid
{
    public class Localize : Shared.ILocalize
    {
        public System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            // The locale's BCP 47 tag, as in en-US or sr-Latn-RS, is the name .NET cultures use;
            // Java's own string (en_US, sr_RS_#Latn) is not.
            return new System.Globalization.CultureInfo(Locale.Default.ToLanguageTag());
        }
    }
}
