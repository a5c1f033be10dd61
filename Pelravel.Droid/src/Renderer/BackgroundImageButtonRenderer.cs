/*
 * Renders a BackgroundImageButton on Android by loading an image into a bitmap and making it the
 * native button's background. When the button is enabled the image comes from
 * BackgroundImageSource, and when it is disabled it comes from BackgroundImageDisabledSource. The
 * image is loaded when the element is attached, and again whenever either source or IsEnabled
 * changes. GetHandler picks a Xamarin.Forms image handler from the source's type. GetBitmapAsync
 * uses that handler to load the bitmap. SetImageSourceAsync then wraps the bitmap in a
 * BitmapDrawable and posts it to the main looper.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using Shared.Pages.Components;
using Pelravel.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AP = Android.Widget;
using System.ComponentModel;
using System.Threading.Tasks;

[assembly: ExportRenderer(typeof(BackgroundImageButton), typeof(BackgroundImageButtonRenderer))]
namespace Pelravel.Droid.Renderer
{
    public class BackgroundImageButtonRenderer : ButtonRenderer {
        public BackgroundImageButtonRenderer(Context context) : base(context)
        {
        }

        BackgroundImageButton formsButton
        {
            get { return Element as BackgroundImageButton; }
        }

        protected override async void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // Control is only non-null after base.OnElementChanged has built the native
                // button, so the image load has to come after that call.
                await (this.SetImageSourceAsync(this.Control,formsButton).ConfigureAwait(false));
            }
        }

        protected async override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only these three properties can change which image is shown, so any other property
            // change leaves the background as it is.
            if (e.PropertyName == BackgroundImageButton.BackgroundImageSourceProperty.PropertyName
                || e.PropertyName == BackgroundImageButton.BackgroundImageDisabledSourceProperty.PropertyName
                || e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
                await (this.SetImageSourceAsync(this.Control, formsButton).ConfigureAwait(false));
        }

        private async Task SetImageSourceAsync(Android.Widget.Button targetButton, BackgroundImageButton formsButton)
        {
            // A zero Handle means the native view's Java peer is gone, so the method returns
            // without loading anything.
            if (targetButton == null || targetButton.Handle == System.IntPtr.Zero || formsButton == null)
            {
                return;
            }
            // For example, setting IsEnabled to false raises a change that lands here and selects
            // BackgroundImageDisabledSource.
            var source = formsButton.IsEnabled ? formsButton.BackgroundImageSource : formsButton.BackgroundImageDisabledSource;

            using (var bmp = await this.GetBitmapAsync(source).ConfigureAwait(false))
            {
                // A null bitmap means no handler matched the source, and a null source gets no
                // handler either, so the current background is kept.
                if (bmp != null)
                {
                    var drawable = new BitmapDrawable(bmp);

                    // The awaits use ConfigureAwait(false) and may resume off the UI thread, so
                    // the background is assigned through a Handler bound to the main looper.
                    using (var mainHandler = new Handler(Looper.MainLooper))
                    {
                        mainHandler.Post(() =>
                        {
                            targetButton.Background = drawable;
                        });
                    }
                }
            }
        }

        #region nicked from Xamarin.Forms.Platform

        async Task<Android.Graphics.Bitmap> GetBitmapAsync(Xamarin.Forms.ImageSource source)
        {
            // With no handler there is nothing to load, and the method returns a null bitmap.
            var handler = GetHandler(source);
            Android.Graphics.Bitmap bmp = null;
            if (handler != null)
                bmp = await handler.LoadImageAsync(source, Context).ConfigureAwait(false);
            return bmp;
        }

        private static Xamarin.Forms.Platform.Android.IImageSourceHandler GetHandler(Xamarin.Forms.ImageSource source)
        {
            Xamarin.Forms.Platform.Android.IImageSourceHandler returnValue = null;

            // The branches test the source's type in order: a URI source, then a file source, then
            // a stream source. Any other type, or null, matches none of them and yields null.
            if(source is Xamarin.Forms.UriImageSource)
                returnValue = new Xamarin.Forms.Platform.Android.ImageLoaderSourceHandler ();
            else if(source is Xamarin.Forms.FileImageSource)
                returnValue = new Xamarin.Forms.Platform.Android.FileImageSourceHandler ();
            else if(source is Xamarin.Forms.StreamImageSource)
                returnValue = new Xamarin.Forms.Platform.Android.StreamImagesourceHandler();

            return returnValue;
        }

        #endregion // nicked from Xamarin Forms

        static float _density = float.MinValue;
    }
}
