/*
 * Renders each NativeCell of a list as a native Android row inflated from a layout resource. It
 * fills the row's labels, text colors, battery icon and speed or parked icon from the cell's Unit.
 * The renderer keeps the latest cell, unit, row and child views in fields. Each GetCellCore call
 * overwrites them and moves the PropertyChanged subscription from the previous unit to the new
 * one. UnitPropertyChanged then writes later unit changes into the views stored by the latest
 * call.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Webkit;
using Android.Widget;
using Pelravel.Droid;

using Shared;
using Shared.Model;
using Shared.Pages.Components;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportCell(typeof(NativeCell), typeof(Pelravel.Droid.Renderer.NativeAndroidCellRenderer))]
namespace Pelravel.Droid.Renderer
{
    public class NativeAndroidCellRenderer : ViewCellRenderer
    {
        /// <summary>
        /// These are views found in the row last returned by GetCellCore; the change handlers write
        /// into them.
        /// </summary>
        TextView txtUnit;
        TextView txtAddress;
        TextView txtDriver;
        TextView txtTime;

        TextView txtSatCount;
        TextView txtSpeed;

        ImageView imgSpeed;

        NativeCell nativeCell;
        Android.Views.View view;

        /// <summary>
        /// This is the unit currently subscribed to, kept so the next GetCellCore call can detach
        /// the handler before attaching to a new unit.
        /// </summary>
        Unit unit;

        protected override Android.Views.View GetCellCore(
            Cell item, Android.Views.View convertView,
            Android.Views.ViewGroup parent, Android.Content.Context context)
        {

            // Other cell types get no native row here; the recycled view is handed back untouched,
            // even when it is null.
            if (!(item is NativeCell))
            {
                return convertView;
            }

            nativeCell = (NativeCell)item;

            /**
             * Add a listener to the new Unit
             * Remove old listener
             */

            if (unit != null)
            {
                unit.PropertyChanged -= UnitPropertyChanged;
            }

            unit = nativeCell.Unit;

            if (unit != null)
            {
                unit.PropertyChanged += UnitPropertyChanged;
            }



            // A recycled row is reused as is, and a new one is inflated only when the list
            // supplies none. The cast requires the context to be an Activity, otherwise it throws
            // InvalidCastException.
            view = convertView;
            if (view == null)
            {
                view = ((Activity)context).LayoutInflater.Inflate(Resource.Layout.unitrowlayout2, null);
            }

            // The color is ARGB: alpha 0x99 (153 of 255, about 60% opaque) over white, so the
            // background behind the list shows through.
            view.SetBackgroundColor(Android.Graphics.Color.ParseColor("#99FFFFFF"));

            // The lookups repeat on every call because the view may be a different recycled row
            // than last time.
            txtUnit = view.FindViewById<TextView>(Resource.Id.unit_label);
            txtAddress = view.FindViewById<TextView>(Resource.Id.unit_address);
            txtDriver = view.FindViewById<TextView>(Resource.Id.unit_driver);

            txtSatCount = view.FindViewById<TextView>(Resource.Id.unit_satcount);

            txtTime = view.FindViewById<TextView>(Resource.Id.unit_timestamp);

            txtSpeed = view.FindViewById<TextView>(Resource.Id.unit_speedvalue);
            imgSpeed = view.FindViewById<ImageView>(Resource.Id.unit_icon_speed);

            // A cell without a unit has nothing to show.
            if (unit == null)
            {
                return view;
            }

            // Load Text into Text fields
            txtUnit.Text = unit.Desc;
            // These lines dereference UnitPosition and Status, so a non-null unit must have both
            // set.
            txtAddress.Text = unit.UnitPosition.LocationString;
            txtDriver.Text = unit.Driver;
            // Concatenating with an empty string turns the number into its text form, so 7 becomes
            // "7".
            txtSatCount.Text = "" + unit.Status.Sat;
            txtTime.Text = nativeCell.GmtTime;

            //Load color into Text fields
            Xamarin.Forms.Color c = nativeCell.SatelliteColor;
            // Forms color channels run from 0 to 1 and are scaled to 0–255 with truncation, not
            // rounding, so R = 0.5 gives 127.
            txtSatCount.SetTextColor(Android.Graphics.Color.Rgb((int)(c.R*255), (int)(c.G * 255), (int)(c.B * 255)));

            c = nativeCell.GmtTimeColor;
            txtTime.SetTextColor(Android.Graphics.Color.Rgb((int)(c.R * 255), (int)(c.G * 255), (int)(c.B * 255)));



            // Before new resources are set, any bitmap held by a BitmapDrawable in the battery and
            // speed icons is disposed.
            DisposeImage(view, Resource.Id.unit_icon_batt);
            DisposeImage(view, Resource.Id.unit_icon_speed);


            // The chain picks the icon for the largest lower bound reached: 100 gives batt100, 95
            // gives batt90, 45 gives batt40, 5 gives batt0 and any negative value gives batt_none.
            // Values above 100 also land on batt90.
            int battImage = Resource.Drawable.batt100;
            if (unit.Status.BattPro == 100)
            {
                battImage = Resource.Drawable.batt100;
            }
            else if (unit.Status.BattPro >= 90)
            {
                battImage = Resource.Drawable.batt90;
            }
            else if (unit.Status.BattPro >= 90)
            {
                battImage = Resource.Drawable.batt90;
            }
            else if (unit.Status.BattPro >= 80)
            {
                battImage = Resource.Drawable.batt80;
            }
            else if (unit.Status.BattPro >= 70)
            {
                battImage = Resource.Drawable.batt70;
            }
            else if (unit.Status.BattPro >= 60)
            {
                battImage = Resource.Drawable.batt60;
            }
            else if (unit.Status.BattPro >= 50)
            {
                battImage = Resource.Drawable.batt50;
            }
            else if (unit.Status.BattPro >= 40)
            {
                battImage = Resource.Drawable.batt40;
            }
            else if (unit.Status.BattPro >= 30)
            {
                battImage = Resource.Drawable.batt30;
            }
            else if (unit.Status.BattPro >= 20)
            {
                battImage = Resource.Drawable.batt20;
            }
            else if (unit.Status.BattPro >= 10)
            {
                battImage = Resource.Drawable.batt10;
            }
            else if (unit.Status.BattPro >= 0)
            {
                battImage = Resource.Drawable.batt0;
            }
            else
            {
                battImage = Resource.Drawable.batt_none;
            }


            view.FindViewById<ImageView>(Resource.Id.unit_icon_batt).SetImageResource(battImage);


            // With ignition on, the speed value and speed icon are shown; with it off, the speed
            // text is cleared and the parked icon is shown.
            if (nativeCell.Unit.Status.Ignition)
            {
                txtSpeed.Text = "" + nativeCell.Unit.Status.Speed;
                imgSpeed.SetImageResource(Resource.Drawable.icon_speed);
            }
            else
            {
                txtSpeed.Text = "";
                imgSpeed.SetImageResource(Resource.Drawable.icon_parked);
            }





            return view;
        }


        /// <summary>
        /// Maps a changed Unit property name to the views that display it. "Status" refreshes the
        /// speed text and icon and the satellite count with its color. "UnitPosition" refreshes the
        /// time text and color, both read from the cell. Property names not listed are ignored.
        /// </summary>
        private void UnitPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;

            switch (propertyName)
            {

                case "Desc":
                    txtUnit.Text = nativeCell.Unit.Desc;
                    break;
                case "LocationString":
                    txtAddress.Text = nativeCell.Unit.UnitPosition.LocationString;
                    break;
                case "Driver":
                    txtDriver.Text = nativeCell.Unit.Driver;
                    break;
                case "Status":
                    if (nativeCell.Unit.Status.Ignition)
                    {
                        txtSpeed.Text = "" + nativeCell.Unit.Status.Speed;
                        DisposeImage(view, Resource.Id.unit_icon_speed);
                        imgSpeed.SetImageResource(Resource.Drawable.icon_speed);
                    }
                    else
                    {
                        txtSpeed.Text = "";
                        DisposeImage(view, Resource.Id.unit_icon_speed);
                        imgSpeed.SetImageResource(Resource.Drawable.icon_parked);
                    }
                    txtSatCount.Text = "" + nativeCell.Unit.Status.Sat;
                    Xamarin.Forms.Color c = nativeCell.SatelliteColor;
                    txtSatCount.SetTextColor(Android.Graphics.Color.Rgb((int)(c.R * 255), (int)(c.G * 255), (int)(c.B * 255)));
                    break;

                case "UnitPosition":
                    txtTime.Text = nativeCell.GmtTime;
                    c = nativeCell.GmtTimeColor;
                    txtTime.SetTextColor(Android.Graphics.Color.Rgb((int)(c.R * 255), (int)(c.G * 255), (int)(c.B * 255)));
                    break;
            }

        }


        /// <summary>
        /// Handles names of the form "Unit.X" together with the cell's own color properties. Unlike
        /// in UnitPropertyChanged, "Unit.Status" and "Unit.UnitPosition" only set text here, and
        /// colors change only on "SatelliteColor" and "GmtTimeColor".
        /// </summary>
        private void NativeCell_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            switch (propertyName)
            {

                case "Unit.Desc":
                    txtUnit.Text = nativeCell.Unit.Desc;
                    break;
                case "Unit.LocationString":
                    txtAddress.Text = nativeCell.Unit.UnitPosition.LocationString;
                    break;
                case "Unit.Driver":
                    txtDriver.Text = nativeCell.Unit.Driver;
                    break;
                case "Unit.Status":
                    if (nativeCell.Unit.Status.Ignition)
                    {
                        txtSpeed.Text = "" + nativeCell.Unit.Status.Speed;
                        DisposeImage(view, Resource.Id.unit_icon_speed);
                        imgSpeed.SetImageResource(Resource.Drawable.icon_speed);
                    }
                    else
                    {
                        txtSpeed.Text = "";
                        DisposeImage(view, Resource.Id.unit_icon_speed);
                        imgSpeed.SetImageResource(Resource.Drawable.icon_parked);
                    }
                    txtSatCount.Text = "" + nativeCell.Unit.Status.Sat;
                    break;

                case "Unit.UnitPosition":
                    txtTime.Text = nativeCell.GmtTime;
                    break;
                
                case "SatelliteColor":                    
                    Xamarin.Forms.Color c = nativeCell.SatelliteColor;
                    txtSatCount.SetTextColor(Android.Graphics.Color.Rgb((int)(c.R * 255), (int)(c.G * 255), (int)(c.B * 255)));
                    break;
                case "GmtTimeColor":
                    c = nativeCell.GmtTimeColor;
                    txtTime.SetTextColor(Android.Graphics.Color.Rgb((int)(c.R * 255), (int)(c.G * 255), (int)(c.B * 255)));
                    break;
            }


        }
        /// <summary>
        /// Only forwards to the base renderer, so cell property changes cause no direct view
        /// updates here.
        /// </summary>
        protected override void OnCellPropertyChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnCellPropertyChanged(sender, e);

        }
        private void LoadImage(Context context, Android.Views.View view,
            int imageview_id, int drawable_id)
        {

        }


        /// <summary>
        /// Disposes the Bitmap behind an ImageView's drawable when that drawable is a
        /// BitmapDrawable. Any other drawable type gives null from the as cast and is skipped. The
        /// using block also disposes the BitmapDrawable wrapper itself.
        /// </summary>
        private void DisposeImage(Android.Views.View view, int res_id)
        {

            if (view.FindViewById<ImageView>(res_id).Drawable != null)
            {
                using (BitmapDrawable bitmapDrawable = view.FindViewById<ImageView>(res_id).Drawable as BitmapDrawable)
                {
                    if (bitmapDrawable != null)
                    {
                        if (bitmapDrawable.Bitmap != null)
                        {
                            bitmapDrawable.Bitmap.Dispose();
                        }
                    }
                }
            }

        }
    }
}
