/*
 * Backs the login form. The constructor copies the saved username and password from the service's
 * settings, the bound properties edit local copies, and LoginCommand sends those copies to
 * Service.Instance.SetLoginInformation. A failed login maps the service's error code to a
 * translated message in ErrorText. A successful one clears ErrorText and then either raises the
 * Login navigation event or asks for the unit list, depending on isFirstPage. LostPasswordCommand
 * opens the server's lost-password page in the browser.
 */
using System;
using Shared.Interfaces;
using Shared.Pages;
using Shared.Services;
using Xamarin.Forms;

namespace Shared.ViewModels
{
    /// <summary>
    /// The login form, filled from the saved login. Built by App (isFirstPage true) a successful
    /// login raises OnNavigation; built by the tabbed page it navigates to the unit list.
    /// </summary>
    public class ViewModelSettings : ViewModelBase
    {
        private readonly bool isFirstPage;
        private string username;
        private string password;
        private string errorText = "";
        private Command loginCommand;
        private Command lostPasswordCommand;

        public ViewModelSettings(bool isFirstPage)
        {
            // Fixed at construction, this decides where a successful login leads.
            this.isFirstPage = isFirstPage;
            // Copied once: later changes to the saved settings do not show here, and edits here
            // reach the service only through a login.
            username = Service.Instance.Settings.Username;
            password = Service.Instance.Settings.Password;
        }

        public string Username
        {
            get { return username; }
            set
            {
                if (username != value)
                {
                    username = value;
                    OnPropertyChanged("Username");
                }
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Why the last login failed; empty after a success.
        /// </summary>
        public string ErrorText
        {
            get { return errorText; }
            set
            {
                if (errorText != value)
                {
                    errorText = value;
                    OnPropertyChanged("ErrorText");
                }
            }
        }

        public Command LoginCommand
        {
            // Created on first read and cached, so every binding gets the same Command. It has no
            // CanExecute, so it stays pressable while a login is still awaiting the service.
            get { return loginCommand ?? (loginCommand = new Command(LoginCommandExecute)); }
        }

        public Command LostPasswordCommand
        {
            // The URL is built on each press from IDomainSettings: the server address plus the
            // lost-password path.
            get { return lostPasswordCommand ?? (lostPasswordCommand = new Command(() => Device.OpenUri(new Uri(DependencyService.Get<IDomainSettings>().GetLostPasswordUrl())))); }
        }

        private async void LoginCommandExecute()
        {
            // Sends the form's current values, not the saved ones; HasError and ErrorCode decide
            // everything after this.
            Service.ResponseResult result = await Service.Instance.SetLoginInformation(Username, Password);

            if (result.HasError)
            {
                switch (result.ErrorCode)
                {
                    case Service.ResponseExceptionCode.ERROR_LOGIN:
                        ErrorText = TranslateExtension.Translate("settings_error_wrongusername");
                        break;
                    case Service.ResponseExceptionCode.ERROR_NO_UNITS:
                        ErrorText = TranslateExtension.Translate("settings_error_no_units");
                        break;
                    // Any error code other than the two above gets the generic message.
                    default:
                        ErrorText = TranslateExtension.Translate("settings_error_unknown");
                        break;
                }
                return;
            }

            // Cleared before navigating, so a later return to the form does not show the previous
            // failure.
            ErrorText = "";
            if (isFirstPage)
                FireOnNavigation("Login");
            else
                OnNavigateTo(PageType.UNITLIST, null);
        }
    }
}
