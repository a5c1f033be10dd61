using Xamarin.Forms;

namespace Shared.Pages.Components
{
    /// <summary>
    /// None means the entry shows no image.
    /// </summary>
    public enum ImageEntryImage
    {
        Person,
        PadLock,
        None
    }

    public enum ImageEntryImageAlignment
    {
        Left,
        Right
    }
}
