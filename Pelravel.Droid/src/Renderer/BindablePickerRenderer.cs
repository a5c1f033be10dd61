/*
 * Replaces the renderer for every Xamarin.Forms Picker. It centres the native text both as text
 * alignment and as gravity, and shortens text that is too long by cutting it at the start.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Shared.Pages.Components;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Picker), typeof(Pelravel.Droid.Renderer.BindablePickerRenderer))]
namespace Pelravel.Droid.Renderer
{
    public class BindablePickerRenderer : PickerRenderer
    {
        public BindablePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.TextAlignment = Android.Views.TextAlignment.Center;
                // Truncating at the start keeps the end of a long selected value visible, so the
                // cut text begins with an ellipsis.
                Control.Ellipsize = TextUtils.TruncateAt.Start;
                Control.Gravity = GravityFlags.Center;
            }
        }
    }
}
