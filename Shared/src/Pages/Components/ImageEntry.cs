using Xamarin.Forms;

namespace Shared.Pages.Components
{
    /// <summary>
    /// None means no image; ImageEntryRenderer rejects it, so entries it draws must name one.
    /// </summary>
    public enum ImageEntryImage
    {
        PersonOutline,
        LockClosedOutline,
        None
    }

    public enum ImageEntryImageAlignment
    {
        Left,
        Right
    }

    /// <summary>
    /// An Entry with an icon that the platform renderer draws on the given side.
    /// </summary>
    public class ImageEntry : Entry
    {
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(propertyName: nameof(Image),
                                    returnType: typeof(ImageEntryImage),
                                    declaringType: typeof(ImageEntry),
                                    defaultValue: ImageEntryImage.None);

        public ImageEntryImage Image
        {
            get { return (ImageEntryImage)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create(propertyName: nameof(ImageAlignment),
                                    returnType: typeof(ImageEntryImageAlignment),
                                    declaringType: typeof(ImageEntry),
                                    defaultValue: ImageEntryImageAlignment.Left);

        public ImageEntryImageAlignment ImageAlignment
        {
            get { return (ImageEntryImageAlignment)GetValue(ImageAlignmentProperty); }
            set { SetValue(ImageAlignmentProperty, value); }
        }
    }
}
