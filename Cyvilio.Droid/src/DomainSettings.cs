using Shared.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Cyvilio.Droid.DomainSettings))]
namespace Cyvilio.Droid
{
    /// <summary>
    /// The tracking server's address, from the environment variable TRACKING_DOMAIN (on a device
    /// set by the app's AndroidEnvironment file).
    /// </summary>
    public class DomainSettings : IDomainSettings
    {
        public string GetDomainName()
        {
            return System.Environment.GetEnvironmentVariable("TRACKING_DOMAIN") ?? "http://api.tracking.example";
        }

        public string GetLostPasswordUrl()
        {
            return GetDomainName() + "/gps/lostpassword.aspx";
        }
    }
}
