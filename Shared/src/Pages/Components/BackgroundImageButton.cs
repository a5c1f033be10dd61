/*
 * Adds two bindable image sources to a standard Button: one for the enabled look and one for the
 * disabled look. The class only stores them and draws nothing itself.
 */
using Xamarin.Forms;

using static Xamarin.Forms.BindableProperty;

namespace Shared.Pages.Components
{
    /// <summary>
    /// A button drawn with an image, and another image while it is disabled.
    /// </summary>
    public class BackgroundImageButton : Button
    {
        /// <summary>
        /// No default value or change callback is given, so the property starts as null, and a
        /// change is seen only by code that reads or observes it.
        /// </summary>
        public static BindableProperty BackgroundImageSourceProperty = Create(
            propertyName: nameof(BackgroundImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(BackgroundImageButton)
        );

        public ImageSource BackgroundImageSource
        {
            get => (ImageSource)GetValue(BackgroundImageSourceProperty);
            set => SetValue(BackgroundImageSourceProperty, value);
        }

        /// <summary>
        /// This image is separate from the enabled one, so setting one never changes the other.
        /// </summary>
        public static BindableProperty BackgroundImageDisabledSourceProperty = Create(
            propertyName: nameof(BackgroundImageDisabledSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(BackgroundImageButton)
        );

        public ImageSource BackgroundImageDisabledSource
        {
            get => (ImageSource)GetValue(BackgroundImageDisabledSourceProperty);
            set => SetValue(BackgroundImageDisabledSourceProperty, value);
        }
    }
}
