// Stands in for Android.Content (Context, Intent, dialog click arguments) and
// Android.Content.PM. Starting an activity records the intent on the phone stand-in.
using System;
using Android.Content.Res;
using Android.StandIn;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";

        public virtual Resources Resources => Resources.Instance;

        /// <summary>
        /// Only the layout inflater service is served here; Android returns many other system
        /// services, which give null in this stub.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == LayoutInflaterService ? new LayoutInflater(this) : null;

        public virtual void StartActivity(Intent intent)
        {
            // Only records the intent; nothing is resolved or launched.
            Phone.Started(intent);
        }
    }

    public class ContextWrapper : Context
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class Intent(string action, Android.Net.Uri uri = null) : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public string Action { get; } = action;

        public Android.Net.Uri Data { get; } = uri;

        public string Package { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }
    }

    public class DialogClickEventArgs(int which) : EventArgs
    {
        /// <summary>-1 positive, -2 negative, -3 neutral button; else the item's index.</summary>
        public int Which { get; } = which;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}
