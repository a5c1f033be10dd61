/*
 * Shows a native alert dialog with a masked text field prefilled from the popup's text, and fixed
 * positive and negative labels. Pressing either button hands its label and the field's current
 * text to popup.OnPopupClosed. The class serves IPasswordEntryPopupLoader through the
 * Xamarin.Forms DependencyService.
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

[assembly: Xamarin.Forms.Dependency(typeof(Pelravel.Droid.InterfaceImplementation.PasswordEntryPopupLoader))]
namespace Pelravel.Droid.InterfaceImplementation
{
    public class PasswordEntryPopupLoader : IPasswordEntryPopupLoader
    {

        public void ShowPopup(PasswordEntryPopup popup)
        {

            AlertDialog.Builder alert = new AlertDialog.Builder(Xamarin.Forms.Forms.Context);

            var edit = new EditText(Xamarin.Forms.Forms.Context)
            {
                Text = popup.Text,
                InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword
            };
            alert.SetView(edit);
            alert.SetTitle(popup.Title);


            alert.SetPositiveButton("OK", (senderAlert, args) =>
            {
                // The lambda reads edit.Text at click time, so the reported value is what the user
                // typed, not the prefill.
                popup.OnPopupClosed(new EntryPopupClosedArgs() { Button = "OK", Text = edit.Text });
            });



            alert.SetNegativeButton("Annuller", (senderAlert, args) =>
            {
                popup.OnPopupClosed(new EntryPopupClosedArgs() { Button = "Annuller", Text = edit.Text });
            });

            alert.Show();
        }
    }
}
