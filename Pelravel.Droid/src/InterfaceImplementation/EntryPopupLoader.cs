/*
 * Shows a native alert dialog with one masked text field prefilled from the popup's text, plus a
 * positive and a negative button. Either button passes its label and the field's current text to
 * popup.OnPopupClosed. The assembly attribute registers the class with the Xamarin.Forms
 * DependencyService.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Shared.Interfaces;
using Shared.Pages.Components;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Pelravel.Droid.InterfaceImplementation.EntryPopupLoader))]
namespace Pelravel.Droid.InterfaceImplementation
{
    public class EntryPopupLoader : IEntryPopupLoader
    {
        

        public void ShowPopup(EntryPopup popup)
        {
            
            AlertDialog.Builder alert = new AlertDialog.Builder(Xamarin.Forms.Forms.Context);

            var edit = new EditText(Xamarin.Forms.Forms.Context)
            {
                Text = popup.Text,
                InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword
            };
            alert.SetView(edit);
            alert.SetTitle(popup.Title);


            string ok_text = "OK";
            string cancel_text = "Annuller";
            // Custom labels apply only when exactly two are given, the first going to the positive
            // button; any other count keeps the defaults.
            if(popup.Buttons.Count == 2)
            {
                ok_text = popup.Buttons[0];
                cancel_text = popup.Buttons[1];
            }

            alert.SetPositiveButton(ok_text, (senderAlert, args) =>
            {
                popup.OnPopupClosed(new EntryPopupClosedArgs() { Button = ok_text, Text = edit.Text });
            });



            alert.SetNegativeButton(cancel_text, (senderAlert, args) =>
            {
                popup.OnPopupClosed(new EntryPopupClosedArgs() { Button = cancel_text, Text = edit.Text });

            });

            // Results arrive only through the two button callbacks registered above.
            alert.Show();
        }
    }
}
