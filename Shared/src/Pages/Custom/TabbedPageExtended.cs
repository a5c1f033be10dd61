/*
 * Stores two tab icon tint colours as bindable properties on a TabbedPage. The page applies
 * neither itself, so the tints take effect only where a renderer reads IconTintSelected and
 * IconTintDeselected.
 */
using Xamarin.Forms;

namespace Shared.Pages.Custom
{
    /// <summary>
    /// A TabbedPage carrying the tab icon tints that CustomTabbedPageRenderer applies.
    /// </summary>
    public class TabbedPageExtended : TabbedPage
    {
        /// <summary>
        /// The default is the zero value of the Color struct, so a page that never sets a tint
        /// still returns a Color value rather than null.
        /// </summary>
        public static readonly BindableProperty IconTintSelectedProperty =
            BindableProperty.Create(propertyName: nameof(IconTintSelected),
                                    returnType: typeof(Color),
                                    declaringType: typeof(TabbedPageExtended),
                                    defaultValue: default(Color));

        public Color IconTintSelected
        {
            get { return (Color)GetValue(IconTintSelectedProperty); }
            set { SetValue(IconTintSelectedProperty, value); }
        }

        /// <summary>
        /// This tint is independent of the selected one, so each can be bound or set on its own.
        /// </summary>
        public static readonly BindableProperty IconTintDeselectedProperty =
            BindableProperty.Create(propertyName: nameof(IconTintDeselected),
                                    returnType: typeof(Color),
                                    declaringType: typeof(TabbedPageExtended),
                                    defaultValue: default(Color));

        public Color IconTintDeselected
        {
            get { return (Color)GetValue(IconTintDeselectedProperty); }
            set { SetValue(IconTintDeselectedProperty, value); }
        }
    }
}
