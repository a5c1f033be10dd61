/*
 * A Button subclass that adds a bindable BackgroundImageSource property and a public OrgItems
 * list; the shown class only stores these values and never reads them itself.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using static Xamarin.Forms.BindableProperty;

namespace Shared.Pages.Components
{
    public class RightJustifyImageButton : Button
    {
        public static BindableProperty BackgroundImageSourceProperty = Create(
            propertyName: nameof(BackgroundImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(RightJustifyImageButton)
        );

        public ImageSource BackgroundImageSource
        {
            get => (ImageSource)GetValue(BackgroundImageSourceProperty);
            set => SetValue(BackgroundImageSourceProperty, value);
        }

        /// <summary>
        /// Each instance starts with its own empty list, and because this is a plain field, changes
        /// to it raise no property-change notification.
        /// </summary>
        public IList<object> OrgItems = new List<object>();

        public RightJustifyImageButton()
        {
        }
    }
}
