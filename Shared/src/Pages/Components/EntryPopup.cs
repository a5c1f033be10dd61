using Xamarin.Forms;

namespace Shared.Pages.Components
{
    /// <summary>
    /// The password popup's fields and PopupClosed event, shown through the platform's
    /// IEntryPopupLoader, which uses the given button labels.
    /// </summary>
    public class EntryPopup : PasswordEntryPopup
    {
        public EntryPopup(string title, string text, params string[] buttons) : base(title, text, buttons)
        {
        }

        public new void Show()
        {
            DependencyService.Get<Interfaces.IEntryPopupLoader>().ShowPopup(this);
        }
    }
}
