/*
 * Launcher activity that hosts the shared Xamarin.Forms application. OnCreate sets the toolbar and
 * tab layouts, runs the base setup, and initialises the current-activity plugin, Forms and the
 * app. It then styles the support action bar to show the logo and home area with no title. The
 * hardware back button asks the shared App first. True runs the default back handling, null
 * finishes the activity, and false leaves the press consumed.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V7.App;
using Java.Lang;
using Plugin.CurrentActivity;
using System;
using Cyvilio.Droid;
using Xamarin.Forms.Platform.Android;
using Android.Net;

namespace Cyvilio.Droid
{
	[Activity (Label = "Cyvilio", Icon = "@drawable/ic_launcher", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class MainActivity : FormsAppCompatActivity
	{
		protected override void OnCreate (Bundle bundle)
		{
			// These layout resources are read during base.OnCreate, so they must be assigned
			// before it runs.
			Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
			Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;

			base.OnCreate (bundle);

			CrossCurrentActivity.Current.Init(this, bundle);
			global::Xamarin.Forms.Forms.Init (this, bundle);
			LoadApplication (new Shared.App ());
            Pelravel.Droid.Pelravel.Init();
            
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            // Assigning DisplayOptions replaces every flag, so any flag other than these two,
            // title display included, is cleared.
            SupportActionBar.DisplayOptions = (int)(ActionBarDisplayOptions.UseLogo | ActionBarDisplayOptions.ShowHome);
            // With the mask equal to the options, this call sets exactly the same bits that were
            // just assigned.
            SupportActionBar.SetDisplayOptions(SupportActionBar.DisplayOptions, SupportActionBar.DisplayOptions);
            SupportActionBar.Title = "";
		}

        /// <summary>
        /// Override base method
        /// </summary>
        public async override void OnBackPressed()
        {
            // The method is async void, so Android's call returns at this await, and the default
            // handling or Finish happens only after the shared App answers.
            bool? result = await Shared.App.CallHardwareBackPressed();

            if (result == true)
            {
                base.OnBackPressed();
            }
            else if (result == null)
            {
                Finish();
            }
        }
    }
}
