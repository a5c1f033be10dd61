// Stands in for the Android support libraries the app uses: ContextCompat (v4), AppCompatActivity,
// ActionBar and Toolbar (v7), and the design library's TabLayout and BottomNavigationView.
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        /// <summary>Resources/drawable/NAME.png or .xml for the id; a missing file throws Resources.NotFoundException.</summary>
        public static Drawable GetDrawable(Context context, int id) => context.Resources.LoadDrawable(id);
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
        }
    }

    /// <summary>The action bar a Toolbar provides.</summary>
    public class ActionBar : Java.Lang.Object
    {
        readonly Android.Support.V7.Widget.Toolbar toolbar;

        internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar) => this.toolbar = toolbar;

        public int DisplayOptions { get; set; } = (int)(ActionBarDisplayOptions.ShowHome | ActionBarDisplayOptions.ShowTitle);

        public string Title
        {
            get => toolbar.Title;
            set => toolbar.Title = value;
        }

        public void SetDisplayOptions(int options, int mask) => DisplayOptions = DisplayOptions & ~mask | options & mask;

        public void SetDisplayShowTitleEnabled(bool showTitle) =>
            SetDisplayOptions(showTitle ? (int)ActionBarDisplayOptions.ShowTitle : 0, (int)ActionBarDisplayOptions.ShowTitle);
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar(Context context) : ViewGroup(context)
    {
        public string Title { get; set; }
    }
}

namespace Android.Support.Design.Widget
{
    public class TabLayout(Context context) : ViewGroup(context);

    public class BottomNavigationView(Context context) : ViewGroup(context)
    {
        public ColorStateList ItemIconTintList { get; set; }
    }
}
