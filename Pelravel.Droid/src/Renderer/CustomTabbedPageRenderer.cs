/*
 * Tints the tab icons of a TabbedPageExtended on Android. The checked tab uses IconTintSelected
 * and the other tabs use IconTintDeselected. Both colours are read as ARGB integers when the
 * element is attached, and read again when either property changes. The base renderer gets them by
 * calling GetItemIconTintColorState. The state arrays that colour list needs are built once and
 * cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Content;
using Android.Content.Res;
using Shared.Pages.Custom;
using Xamarin.Forms.Platform.Android.AppCompat;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
using Android.Views;
using Java.Lang;
using Android.Widget;

[assembly: ExportRenderer(typeof(TabbedPageExtended), typeof(Pelravel.Droid.Renderer.CustomTabbedPageRenderer))]
namespace Pelravel.Droid.Renderer
{
    public class CustomTabbedPageRenderer : TabbedPageRenderer
    {
        private int selectedColor;
        private int deselectedcolor;
        private int[] _checkedStateSet;
        private int[] _emptyStateSet;

        public CustomTabbedPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var tabbedPage = e.NewElement as TabbedPageExtended;
                deselectedcolor = tabbedPage.IconTintDeselected.ToAndroid().ToArgb ();
                selectedColor = tabbedPage.IconTintSelected.ToAndroid().ToArgb();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property names are compared as plain strings. The colours are updated before the
            // base handler runs, so anything it triggers sees the new values.
            if (e.PropertyName == "IconTintSelected" || e.PropertyName == "IconTintDeselected")
            {
                var tabbedPage = sender as TabbedPageExtended;
                deselectedcolor = tabbedPage.IconTintDeselected.ToAndroid().ToArgb();
                selectedColor = tabbedPage.IconTintSelected.ToAndroid().ToArgb();
            }
            base.OnElementPropertyChanged(sender, e);
        }

        protected override ColorStateList GetItemIconTintColorState()
        {
            return GetColorStateList(deselectedcolor, selectedColor);
        }

        private ColorStateList GetColorStateList(int defaultColor, int checkedColor)
        {
            // ColorStateList uses the first state set that matches. The checked set has to come
            // first, because the empty set matches every state and would otherwise colour every
            // icon with the default colour.
            int[][] states =
            {
                GetSelectedStateSet(),
                GetEmptyStateSet()
            };

            // Each colour sits at the same index as its state set: checked uses checkedColor and
            // every other state uses defaultColor.
            int[] colors =
            {
                checkedColor,
                defaultColor
            };

            return new ColorStateList(states, colors);
        }

        /// <summary>
        /// The array is built on first use and then reused for every later colour list.
        /// </summary>
        private int[] GetSelectedStateSet()
        {
            if (_checkedStateSet == null)
            {
                _checkedStateSet = new int[] { global::Android.Resource.Attribute.StateChecked };
            }

            return _checkedStateSet;
        }

        private int[] GetEmptyStateSet()
        {
            if (_emptyStateSet == null)
            {
                // View.EmptyStateSet is copied into a plain int array because the states argument
                // of ColorStateList takes arrays of int.
                _emptyStateSet = GetStateSet(View.EmptyStateSet);
            }

            return _emptyStateSet;
        }

        private int[] GetStateSet(IList<int> stateSet)
        {
            int[] state = new int[stateSet.Count];
            for (int i = 0; i < state.Length; i++)
            {
                state[i] = stateSet[i];
            }

            return state;
        }
    }
}
