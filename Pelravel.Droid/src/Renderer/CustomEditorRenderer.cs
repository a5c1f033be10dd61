/*
 * Renders CustomEditor on Android. PlaceholderText becomes the native hint, and PlaceholderColor
 * becomes the hint colour. The editor's text is passed to UnfocusedCommand whenever the native
 * control loses focus. OnElementPropertyChanged handles the two placeholder properties itself and
 * returns before calling base. Every other property goes through the base renderer.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Content.Res;
using Android.Widget;
using Shared.Pages.Components;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EditorRenderer = Xamarin.Forms.Platform.Android.EditorRenderer;

[assembly: ExportRenderer(typeof(CustomEditor), typeof(Pelravel.Droid.Renderer.CustomEditorRenderer))]
namespace Pelravel.Droid.Renderer
{
    public class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null && Element is CustomEditor customEditor)
            {
                Control.Hint = customEditor.PlaceholderText;
                // Both the enabled and the disabled state get the same colour, so the hint looks
                // the same whether or not the editor is enabled.
                Control.SetHintTextColor(new ColorStateList(new int[][] {
                        new int[] {Android.Resource.Attribute.StateEnabled},
                        new int[] {-Android.Resource.Attribute.StateEnabled}
                    }, new int[] {customEditor.PlaceholderColor.ToAndroid().ToArgb(),
                        customEditor.PlaceholderColor.ToAndroid().ToArgb()}));
            }

            // Subscribed once per control, and only while there is an element.
            if (Control != null)
            {
                // Removing a handler that was never added has no effect, so this line is harmless
                // on the first call. It also keeps repeated element changes from stacking
                // handlers.
                Control.FocusChange -= Control_FocusChange;
                if (e.NewElement != null)
                    Control.FocusChange += Control_FocusChange;
            }
        }

        private void Control_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            // The handler acts only when focus is lost. The command receives the native text as it
            // is at that moment, and nothing runs when UnfocusedCommand is null.
            if (!e.HasFocus)
            {
                (Element as CustomEditor).UnfocusedCommand?.Execute(Control.Text);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base renderer never sees these two property changes, because each branch returns
            // right after updating the hint.
            if (e.PropertyName == CustomEditor.PlaceholderTextProperty.PropertyName)
            {
                Control.Hint = (sender as CustomEditor).PlaceholderText;
                return;
            }
            if (e.PropertyName == CustomEditor.PlaceholderColorProperty.PropertyName)
            {
                Control.SetHintTextColor(new ColorStateList(new int[][] {
                        new int[] {Android.Resource.Attribute.StateEnabled},
                        new int[] {-Android.Resource.Attribute.StateEnabled}
                    }, new int[] {(sender as CustomEditor).PlaceholderColor.ToAndroid().ToArgb(),
                        (sender as CustomEditor).PlaceholderColor.ToAndroid().ToArgb()}));
                return;
            }

            base.OnElementPropertyChanged(sender, e);
        }
    }
}
