/*
 * Keeps the login credentials and a message string. Username and Password are read-only and can
 * change only together through SetLogin, which then raises LoginChanged. IsLoggedIn is derived
 * from a non-empty username, and RemoteMessage is a plain field wrapper that raises no
 * notification.
 */
namespace Shared.Model
{
    using System.ComponentModel;

    public class Settings : INotifyPropertyChanged
    {
        /// <summary>
        /// Only the username is checked, so an empty password still counts as logged in.
        /// </summary>
        public bool IsLoggedIn => !string.IsNullOrEmpty(username);

        private string username;
        private string password;
        private string controlCentralMessage;

        public Settings(string username, string password, string controlCentralMessage)
        {
            this.username=username;
            this.password=password;
            this.controlCentralMessage = controlCentralMessage;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public delegate void LoginChangedEventHandler(Settings settings);
        public event LoginChangedEventHandler LoginChanged;
        public string Username
        {
            get => this.username;
        }
        public string Password
        {
            get => this.password;
        }
        public string RemoteMessage {
            get => this.controlCentralMessage;
            set => this.controlCentralMessage = value;
        }
        /// <summary>
        /// LoginChanged fires on every call, even when the values are unchanged. A null or empty
        /// username here turns IsLoggedIn false.
        /// </summary>
        public void SetLogin(string username, string password)
        {
            this.username = username;
            this.password = password;

            LoginChanged?.Invoke(this);
        }
        protected void OnPropertyChanged(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
