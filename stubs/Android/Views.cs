// Stands in for Android.Views: View and ViewGroup trees (no drawing or measuring),
// LayoutInflater, which builds the tree from the app's Resources/layout/NAME.xml, and the enums
// the app names.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
    }

    public class View : Java.Lang.Object
    {
        /// <summary>
        /// There is one focus for the whole process, where Android keeps one per window, so
        /// focusing a view in any tree clears focus everywhere else.
        /// </summary>
        static View focused;

        public View(Context context) => Context = context;

        public static IList<int> EmptyStateSet { get; } = new int[0];

        public Context Context { get; }

        public Resources Resources => Context?.Resources ?? Resources.Instance;

        public int Id { get; set; } = -1;

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int MinimumHeight { get; private set; }

        public TextAlignment TextAlignment { get; set; }

        public bool IsFocused => focused == this;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;

        /// <summary>Null when no view in this tree has the id; a view of another type fails the cast.</summary>
        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;

        /// <summary>Takes the window's focus from the view that has it, as a tap into this view does.</summary>
        public bool RequestFocus()
        {
            // Android refuses focus to a view that isn't focusable and returns false; here every
            // view takes focus and the call gives true.
            if (focused != this)
            {
                focused?.ClearFocus();
                focused = this;
                FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            }
            return true;
        }

        public void ClearFocus()
        {
            if (focused != this)
                return;
            focused = null;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        public class FocusChangeEventArgs(bool hasFocus) : EventArgs
        {
            public bool HasFocus { get; } = hasFocus;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => children[index];

        public void AddView(View child) => children.Add(child);

        public void RemoveView(View view) => children.Remove(view);

        internal override View Find(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in children)
            {
                var found = child.Find(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public class LayoutParams(int width, int height) : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public int Width { get; set; } = width;

            public int Height { get; set; } = height;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        internal LayoutInflater(Context context) => Context = context;

        public Context Context { get; }

        /// <summary>Builds the layout's views; with a root they are added to it and the root returned.</summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var (kind, name) = Resources.Lookup(resource);
            var file = kind == "layout" ? Resources.FindFile(kind, name, ".xml", ".axml") : null;
            if (file == null)
                throw new Resources.NotFoundException($"Resource ID #0x{resource:x8} ({kind}/{name}) is no layout file");
            var view = Build(XDocument.Load(file).Root);
            if (root == null)
                return view;
            root.AddView(view);
            return root;
        }

        View Build(XElement element)
        {
            var tag = element.Name.LocalName;
            if (tag.StartsWith("android.widget."))
                tag = tag.Substring("android.widget.".Length);
            View view;
            switch (tag)
            {
                case "TextView": view = new TextView(Context); break;
                case "EditText": view = new EditText(Context); break;
                case "Button": view = new Button(Context); break;
                case "ImageView": view = new ImageView(Context); break;
                case "ImageButton": view = new ImageButton(Context); break;
                case "android.support.v7.widget.Toolbar": view = new Android.Support.V7.Widget.Toolbar(Context); break;
                case "android.support.design.widget.TabLayout": view = new Android.Support.Design.Widget.TabLayout(Context); break;
                case "android.support.design.widget.BottomNavigationView": view = new Android.Support.Design.Widget.BottomNavigationView(Context); break;
                // Android creates the class the tag names and fails on a tag it can't resolve;
                // here any other tag becomes a plain ViewGroup if it has child elements or ends in
                // Layout, and a plain View otherwise.
                default: view = element.HasElements || tag.EndsWith("Layout") ? new ViewGroup(Context) : new View(Context); break;
            }
            // Only android:id is read from each element; Android also applies the other
            // attributes, such as text and layout sizes.
            var id = (string)element.Attribute(android + "id");
            if (id != null && (id.StartsWith("@+id/") || id.StartsWith("@id/")))
                view.Id = Resources.FindId("id", id.Substring(id.IndexOf('/') + 1));
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Build(child));
            return view;
        }
    }

    [Flags]
    public enum GravityFlags
    {
        CenterVertical = 16,
        Center = 17
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1,
        TextStart = 2,
        TextEnd = 3,
        Center = 4,
        ViewStart = 5,
        ViewEnd = 6
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 16,
        AdjustPan = 32
    }
}
