/*
 * Provides an empty static Init entry point that does nothing when called.
 */
using Xamarin.Forms;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;

namespace Pelravel.Droid
{
    public static class Pelravel
    {
        public static void Init()
        {

        }
    }
}
