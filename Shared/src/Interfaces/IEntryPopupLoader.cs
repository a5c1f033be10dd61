/*
 * Contract to show the EntryPopup instance passed in.
 */
using Shared.Pages.Components;

namespace Shared.Interfaces
{
    public interface IEntryPopupLoader
    {
        void ShowPopup(EntryPopup reference);
    }
}
