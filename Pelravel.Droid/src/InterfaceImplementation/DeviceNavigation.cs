/*
 * Starts navigation to a coordinate pair by launching the maps app through an Android view intent.
 * The assembly attribute registers the class with the Xamarin.Forms DependencyService for
 * IDeviceNavigation.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Shared.Interfaces;

using Android.Net;

[assembly: Xamarin.Forms.Dependency(typeof(Pelravel.Droid.InterfaceImplementation.DeviceNavigation))]
namespace Pelravel.Droid.InterfaceImplementation
{
    public class DeviceNavigation : IDeviceNavigation
    {
        /**
        * Must add a package query in the AndroidManifest.xml file.
        * <xml version="1.0" encoding="utf-8"?>
        * <manifest>
        * <application android:label ="..." >
        * </application>
        * <queries>
        *   <package android:name="com.google.android.apps.maps" />
        * </queries>
        * </manifest>
        **/
        public void OpenNavigateTo(double lat, double lon)
        {
            // Invariant culture keeps '.' as the decimal separator, so 55.5 stays "55.5" rather
            // than "55,5", which would collide with the comma between latitude and longitude.
            string latitude = lat.ToString(CultureInfo.InvariantCulture);
            string longditude = lon.ToString(CultureInfo.InvariantCulture);
            Android.Net.Uri gmmIntentUri = Android.Net.Uri.Parse(string.Format("google.navigation:q={0},{1}&mode=d", latitude, longditude));
            var mapIntent = new Intent(Intent.ActionView, gmmIntentUri);
            // Starting an activity from the application context, which is not an Activity,
            // requires the new-task flag.
            mapIntent.AddFlags(ActivityFlags.NewTask);
            mapIntent.SetPackage("com.google.android.apps.maps");
            Application.Context.StartActivity(mapIntent);
        }
    }
}
