/*
 * Contract to show a PasswordEntryPopup, the counterpart of IEntryPopupLoader.
 */
using Shared.Pages.Components;

namespace Shared.Interfaces
{
    public interface IPasswordEntryPopupLoader
    {
        void ShowPopup(PasswordEntryPopup reference);
    }
}
