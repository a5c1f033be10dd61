/*
 * Renders an ImageEntry on Android by putting one of two bundled icons inside the native text
 * field. The icon goes on the left or the right, as set by ImageAlignment. GetDrawable picks the
 * icon from the ImageEntryImage value. GetSizedImage scales it to a square based on the control's
 * line height. The setup runs only when an element is first attached. Left alignment also sets a
 * rounded background, vertical centring and a minimum height. An unknown alignment or image value
 * throws ArgumentException.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Shared.Pages.Components;
using Pelravel.Droid.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EditorRenderer = Xamarin.Forms.Platform.Android.EditorRenderer;
using Math = Java.Lang.Math;

[assembly: ExportRenderer(typeof(ImageEntry), typeof(Pelravel.Droid.Renderer.ImageEntryRenderer))]
namespace Pelravel.Droid.Renderer
{
    internal class ImageEntryRenderer : Xamarin.Forms.Platform.Android.EntryRenderer
    {
        public ImageEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            // Setup runs only on a fresh attach. A change that replaces an old element, or one
            // that removes the element, is skipped.
            if (e.OldElement != null || e.NewElement == null)
                return;

            ImageEntry imageEntry = (ImageEntry)Element;
            // The cast assumes the base renderer created a FormsEditText, and it throws if it did
            // not.
            FormsEditText edittext = (FormsEditText)Control;

            switch (imageEntry.ImageAlignment)
            {
                case ImageEntryImageAlignment.Left:
                    {
                        edittext.SetCompoundDrawablesWithIntrinsicBounds(GetDrawable(imageEntry.Image), null, null, null);
                        ViewGroup.LayoutParams l = edittext.LayoutParameters;
                        edittext.Gravity = GravityFlags.CenterVertical;
                        edittext.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.rounded_corners);
                        // SetMinimumHeight takes pixels, so the minimum is 32 pixels whatever the
                        // screen density.
                        edittext.SetMinimumHeight(32);
                    }
                    break;
                case ImageEntryImageAlignment.Right:
                    // Right alignment sets only the icon and keeps the default background, gravity
                    // and height.
                    edittext.SetCompoundDrawablesWithIntrinsicBounds(null, null, GetDrawable(imageEntry.Image), null);
                    break;
                default:
                    throw new ArgumentException("Unknown option for " + nameof(ImageEntryImageAlignment) + " in " + nameof(ImageEntryRenderer), nameof(imageEntry.ImageAlignment));
            }
        }

        /// <summary>
        /// Gets the drawable based on enum
        /// </summary>
        /// <param name="imageEntryImage">The enum</param>
        /// <returns></returns>
        private Drawable GetDrawable(ImageEntryImage imageEntryImage)
        {
            switch (imageEntryImage)
            {
                case ImageEntryImage.PersonOutline: return GetSizedImage(Resource.Drawable.icon_username);
                case ImageEntryImage.LockClosedOutline: return GetSizedImage(Resource.Drawable.icon_password);
                // None throws here, so an ImageEntry must name a real image.
                case ImageEntryImage.None: throw new ArgumentException("option None is not a viable image at this point in the function for " + nameof(ImageEntryImage) + " in " + nameof(ImageEntryRenderer), nameof(imageEntryImage));
                default: throw new ArgumentException("Unknown option for " + nameof(ImageEntryImage) + " in " + nameof(ImageEntryRenderer), nameof(imageEntryImage));
            }

        }

        /// <summary>
        /// Resizes a drawable to fit rather nicely into the Xamarin.Forms Entry (at the cost of aspect ratio)
        /// </summary>
        /// <param name="id">The drawable resource</param>
        /// <returns>the rezized drawable</returns>
        private Drawable GetSizedImage(int id)
        {
            // The resource has to be a bitmap drawable, because any other drawable type fails this
            // cast.
            Bitmap b = ((BitmapDrawable)ContextCompat.GetDrawable(Context, id)).Bitmap;
            // For example, a LineHeight of 40 gives 60, which is then halved to 30, so the icon is
            // scaled to 30 by 30 pixels.
            int measure = (int)System.Math.Round(Convert.ToInt32(Control.LineHeight) * 1.5);
            measure /= 2;
            return new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(b, measure, measure, true));
        }
    }
}
