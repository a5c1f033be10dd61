using System.Net.Http;
using System.Net.Http.Headers;

namespace Shared
{
    // Contract for the localize service
    public interface ILocalize
    {
        /// <summary>
        /// Returns the culture the platform reports as current for the running app.
        /// </summary>
        System.Globalization.CultureInfo GetCurrentCultureInfo();
    }
}
