// Stands in for Android.App: Activity (created and run by the phone stand-in), Application's
// static Context, the [Activity] attribute and AlertDialog. A shown dialog stays open on the
// phone stand-in until a caller presses one of its buttons or items, as a user would.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [Flags]
    public enum ActionBarDisplayOptions
    {
        UseLogo = 1,
        ShowHome = 2,
        HomeAsUp = 4,
        ShowTitle = 8,
        ShowCustom = 16
    }

    public class Application : ContextWrapper
    {
        /// <summary>The running activity.</summary>
        public static Context Context => Phone.CurrentActivity;
    }

    public class Activity : ContextThemeWrapper
    {
        public Activity()
        {
            ContentView = new ViewGroup(this);
            LayoutInflater = new LayoutInflater(this);
        }

        /// <summary>The window's content: the views FindViewById searches.</summary>
        internal ViewGroup ContentView { get; }

        public LayoutInflater LayoutInflater { get; }

        public bool IsFinishing { get; private set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public T FindViewById<T>(int id) where T : View => ContentView.FindViewById<T>(id);

        public override Java.Lang.Object GetSystemService(string name) =>
            name == LayoutInflaterService ? LayoutInflater : base.GetSystemService(name);

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            // Runs OnDestroy at once and synchronously, with no OnPause or OnStop. On Android,
            // finishing only schedules the destroy, which the lifecycle delivers later after pause
            // and stop.
            OnDestroy();
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        readonly List<(string label, int which, EventHandler<DialogClickEventArgs> handler)> buttons;
        readonly EventHandler<DialogClickEventArgs> itemsHandler;

        AlertDialog(Builder b)
        {
            Title = b.title;
            Message = b.message;
            View = b.view;
            Items = b.items ?? new string[0];
            itemsHandler = b.itemsHandler;
            buttons = b.buttons.OrderBy(x => x.which == -2 ? 1 : x.which == -1 ? 2 : 0).ToList();
        }

        // Stand-in only: what the dialog shows, and Press for a user's tap.
        public string Title { get; }
        public string Message { get; }
        public View View { get; }
        public EditText EditText => View as EditText;
        public IReadOnlyList<string> Items { get; }
        public IReadOnlyList<string> Buttons => buttons.Select(x => x.label).ToList();
        public bool IsShowing { get; private set; }

        public void Show()
        {
            IsShowing = true;
            Phone.Showing(this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            Phone.Dismissed(this);
        }

        /// <summary>Taps the item or button with this label: its handler runs on the main thread, then the dialog closes.</summary>
        public void Press(string labelOrItem)
        {
            int which = Items.ToList().IndexOf(labelOrItem);
            var handler = itemsHandler;
            if (which < 0)
            {
                var button = buttons.FirstOrDefault(x => x.label == labelOrItem);
                if (button.label == null)
                    throw new ArgumentException($"The dialog \"{Title}\" has no button or item \"{labelOrItem}\"");
                which = button.which;
                handler = button.handler;
            }
            if (!IsShowing)
                throw new InvalidOperationException($"The dialog \"{Title}\" is not showing");
            Phone.Input(() =>
            {
                try
                {
                    handler?.Invoke(this, new DialogClickEventArgs(which));
                }
                finally
                {
                    Dismiss();
                }
            });
        }

        public class Builder : Java.Lang.Object
        {
            internal string title, message;
            internal View view;
            internal string[] items;
            internal EventHandler<DialogClickEventArgs> itemsHandler;
            internal readonly List<(string label, int which, EventHandler<DialogClickEventArgs> handler)> buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();

            /// <summary>
            /// The context is ignored here, whereas Android's builder uses it to theme and inflate
            /// the dialog.
            /// </summary>
            public Builder(Context context)
            {
            }

            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                this.view = view;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                this.items = items;
                itemsHandler = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, -1, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, -2, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, -3, handler);

            Builder SetButton(string text, int which, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.RemoveAll(b => b.which == which);
                buttons.Add((text, which, handler));
                return this;
            }

            public AlertDialog Create() => new AlertDialog(this);

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
