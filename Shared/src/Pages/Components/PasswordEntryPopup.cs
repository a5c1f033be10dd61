/*
 * Holds the title, message and button labels for a password prompt that platform code displays.
 * Show passes this object to the IPasswordEntryPopupLoader registered with DependencyService.
 * OnPopupClosed is public and raises PopupClosed with an EntryPopupClosedArgs carrying the entered
 * text and chosen button.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

namespace Shared.Pages.Components
{
    public class PasswordEntryPopup
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public List<string> Buttons { get; set; }

        public PasswordEntryPopup(string title, string text, params string[] buttons)
        {
            Title = title;
            Text = text;
            // A null buttons array makes ToList throw here.
            Buttons = buttons.ToList();
        }

        /// <summary>
        /// Without button labels, the prompt gets two buttons, OK then Cancel.
        /// </summary>
        public PasswordEntryPopup(string title, string text) : 
            this(title, text, new[] { "OK", "Cancel" })
        {
        }

        public event EventHandler<EntryPopupClosedArgs> PopupClosed;

        public void OnPopupClosed(EntryPopupClosedArgs e)
        {
            PopupClosed?.Invoke(this, e);
        }

        public void Show()
        {
            DependencyService.Get<Interfaces.IPasswordEntryPopupLoader>().ShowPopup(this);
        }
    }

    public class EntryPopupClosedArgs : EventArgs
    {
        public string Text { get; set; }
        public string Button { get; set; }
    }
}
