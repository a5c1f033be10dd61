// Stands in for the Xamarin.Forms Android renderers: the base classes the app's renderers derive
// from, the defaults registered for Forms types, the image source handlers, ToAndroid, the
// AppCompat TabbedPageRenderer, a ListView renderer holding a row per item, and
// Xamarin.Forms.Maps.Android's MapRenderer. When a page appears, the platform creates the
// renderer of each of its elements (Platform.CreateRendererWithContext, CellFactory.GetCell) and
// keeps it (Platform.GetRenderer); their native views are stand-ins and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using AColor = Android.Graphics.Color;
using AButton = Android.Widget.Button;
using AContext = Android.Content.Context;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using ColorStateList = Android.Content.Res.ColorStateList;
using Map = Xamarin.Forms.Maps.Map;
using MapRenderer = Xamarin.Forms.Maps.Android.MapRenderer;

[assembly: ExportRenderer(typeof(Entry), typeof(EntryRenderer))]
[assembly: ExportRenderer(typeof(Editor), typeof(EditorRenderer))]
[assembly: ExportRenderer(typeof(Picker), typeof(PickerRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(ButtonRenderer))]
[assembly: ExportRenderer(typeof(TabbedPage), typeof(TabbedPageRenderer))]
[assembly: ExportRenderer(typeof(ListView), typeof(ListViewRenderer))]
[assembly: ExportRenderer(typeof(Map), typeof(MapRenderer))]
[assembly: ExportCell(typeof(Cell), typeof(CellRenderer))]
[assembly: ExportCell(typeof(ViewCell), typeof(ViewCellRenderer))]
[assembly: ExportImageSourceHandler(typeof(FileImageSource), typeof(FileImageSourceHandler))]
[assembly: ExportImageSourceHandler(typeof(StreamImageSource), typeof(StreamImagesourceHandler))]
[assembly: ExportImageSourceHandler(typeof(UriImageSource), typeof(ImageLoaderSourceHandler))]

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>The renderer the platform made for the element, or null.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>For a page the screen shows: its tabbed page's renderer, and one for each of its views that has none yet.</summary>
        internal static void RenderShown(Page page, AContext context)
        {
            for (var parent = page.Parent; parent != null; parent = parent.Parent)
                if (parent is TabbedPage tabs)
                    Render(tabs, context);
            Render(page, context);
        }

        static void Render(VisualElement element, AContext context)
        {
            if (GetRenderer(element) == null)
                renderers.Add(element, CreateRendererWithContext(element, context));
            foreach (var child in ((IElementController)element).LogicalChildren.OfType<VisualElement>())
                if (!(child is Page))
                    Render(child, context);
        }

        /// <summary>The registered renderer for the element's type (or its nearest base), handed the element.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, AContext context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            return renderer;
        }
    }

    public abstract class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= ElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null)
            {
                Element.IsPlatformEnabled = true;
                Element.PropertyChanged += ElementPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
            ElementSet();
        }

        void ElementPropertyChanged(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>Runs after OnElementChanged, overrides included.</summary>
        private protected virtual void ElementSet()
        {
        }
    }

    public class DefaultRenderer(AContext context) : VisualElementRenderer<VisualElement>(context);

    /// <summary>Makes its Control once the element is set and refreshes it from the element on every change.</summary>
    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
        }

        protected virtual TNativeView CreateNativeControl() => null;

        private protected virtual void UpdateNativeControl()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null && CreateNativeControl() is TNativeView control)
                SetNativeControl(control);
            if (e.NewElement != null && Control != null)
                UpdateNativeControl();
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control != null)
                UpdateNativeControl();
        }
    }

    public class FormsEditText(AContext context) : EditText(context);

    public class EntryRenderer(AContext context) : ViewRenderer<Entry, FormsEditText>(context)
    {
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);

        /// <summary>
        /// Sets only text, hint and input type, where the Forms EntryRenderer also applies text
        /// color, font and alignment.
        /// </summary>
        private protected override void UpdateNativeControl()
        {
            Control.Text = Element.Text ?? "";
            Control.Hint = Element.Placeholder;
            Control.InputType = Element.IsPassword ? InputTypes.ClassText | InputTypes.TextVariationPassword : InputTypes.ClassText;
        }
    }

    public class EditorRenderer(AContext context) : ViewRenderer<Editor, FormsEditText>(context)
    {
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);

        private protected override void UpdateNativeControl() => Control.Text = Element.Text ?? "";
    }

    /// <summary>The field shows the chosen item, with the title as hint.</summary>
    public class PickerRenderer(AContext context) : ViewRenderer<Picker, EditText>(context)
    {
        protected override EditText CreateNativeControl() => new EditText(Context);

        private protected override void UpdateNativeControl()
        {
            Control.Hint = Element.Title;
            Control.Text = Element.SelectedIndex >= 0 && Element.SelectedIndex < Element.Items.Count ? Element.Items[Element.SelectedIndex] : "";
        }
    }

    public class ButtonRenderer(AContext context) : ViewRenderer<Xamarin.Forms.Button, AButton>(context)
    {
        protected override AButton CreateNativeControl() => new AButton(Context);

        private protected override void UpdateNativeControl() => Control.Text = Element.Text ?? "";
    }

    /// <summary>Holds one row per item as its child views, made through CellFactory as the platform's list adapter does, and made again when the items change.</summary>
    public class ListViewRenderer(AContext context) : VisualElementRenderer<ListView>(context)
    {
        ITemplatedItemsList<Cell> items;

        private protected override void ElementSet()
        {
            items = ((ITemplatedItemsView<Cell>)Element).TemplatedItems;
            items.CollectionChanged += ItemsChanged;
            items.GroupedCollectionChanged += ItemsChanged;
            MakeRows();
        }

        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => MakeRows();

        /// <summary>A grouped list has each group's header row, then its items' rows.</summary>
        void MakeRows()
        {
            while (ChildCount > 0)
                RemoveView(GetChildAt(0));
            var cells = new List<Cell>();
            if (Element.IsGroupingEnabled)
                for (var i = 0; i < items.Count; i++)
                {
                    var group = items.GetGroup(i);
                    cells.Add(group.HeaderContent);
                    cells.AddRange(group);
                }
            else
                cells.AddRange(items);
            // Every row is made at once and gets no recycled view, where the platform's adapter
            // makes rows only as they scroll into view and hands old ones back as convertView.
            foreach (var cell in cells)
                if (CellFactory.GetCell(cell, null, this, Context, Element) is AView row)
                    AddView(row);
        }
    }

    public class CellRenderer : IRegisterable
    {
        public Cell Cell { get; private set; }

        public AView GetCell(Cell item, AView convertView, AViewGroup parent, AContext context)
        {
            if (Cell != null)
                Cell.PropertyChanged -= CellPropertyChanged;
            Cell = item;
            item.PropertyChanged += CellPropertyChanged;
            return GetCellCore(item, convertView, parent, context);
        }

        void CellPropertyChanged(object sender, PropertyChangedEventArgs e) => OnCellPropertyChanged(sender, e);

        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context) =>
            convertView ?? new AViewGroup(context);

        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// Adds nothing to CellRenderer, so a ViewCell's row is an empty view group and its View gets
    /// no renderer, where the Forms ViewCellRenderer renders the cell's View into the row.
    /// </summary>
    public class ViewCellRenderer : CellRenderer
    {
    }

    public static class CellFactory
    {
        /// <summary>The row view for a list's cell, from the renderer registered for the cell's type.</summary>
        public static AView GetCell(Cell item, AView convertView, AViewGroup parent, AContext context, View view)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<CellRenderer>(item) ?? new CellRenderer();
            return renderer.GetCell(item, convertView, parent, context);
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor(Channel(self.R), Channel(self.G), Channel(self.B), Channel(self.A));

        static int Channel(double value) => (int)(255 * Math.Max(0, Math.Min(1, value)));
    }

    public interface IImageSourceHandler : IRegisterable
    {
        Task<Bitmap> LoadImageAsync(ImageSource imagesource, AContext context, CancellationToken cancelationToken = default);
    }

    /// <summary>A file name is the drawable of that name (Resources/drawable/NAME.png), else a file path; null when neither exists.</summary>
    public sealed class FileImageSourceHandler : IImageSourceHandler
    {
        public Task<Bitmap> LoadImageAsync(ImageSource imagesource, AContext context, CancellationToken cancelationToken = default)
        {
            var file = (imagesource as FileImageSource)?.File;
            if (string.IsNullOrEmpty(file))
                return Task.FromResult<Bitmap>(null);
            // Tries a .png drawable before the file path, where the Forms handler decodes the file
            // first when it exists and otherwise looks the name up in the app's resources.
            var path = global::Android.Content.Res.Resources.FindFile("drawable", Path.GetFileNameWithoutExtension(file), ".png")
                ?? (File.Exists(file) ? file : null);
            return Task.FromResult(path == null ? null : BitmapFactory.DecodeFile(path));
        }
    }

    public sealed class StreamImagesourceHandler : IImageSourceHandler
    {
        public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, AContext context, CancellationToken cancelationToken = default)
        {
            using (var stream = await ((IStreamImageSource)imagesource).GetStreamAsync(cancelationToken).ConfigureAwait(false))
                return stream == null ? null : BitmapFactory.DecodeStream(stream);
        }
    }

    public sealed class ImageLoaderSourceHandler : IImageSourceHandler
    {
        public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, AContext context, CancellationToken cancelationToken = default)
        {
            var uri = (imagesource as UriImageSource)?.Uri;
            if (uri == null)
                return null;
            // Reads straight from the platform services with no caching, where the Forms handler
            // gets the stream through the UriImageSource, which caches downloads by default.
            using (var stream = await Device.PlatformServices.GetStreamAsync(uri, cancelationToken).ConfigureAwait(false))
                return BitmapFactory.DecodeStream(stream);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>
    {
        public TabbedPageRenderer(AContext context) : base(context)
        {
            // The bottom bar is always made here, where the AppCompat renderer uses a bottom
            // navigation view only when the tabbed page asks for bottom toolbar placement and
            // otherwise shows tabs at the top.
            BottomNavigationView = new BottomNavigationView(context);
            AddView(BottomNavigationView);
        }

        /// <summary>Stand-in only (private on the platform): the tab bar, tinted from GetItemIconTintColorState.</summary>
        public BottomNavigationView BottomNavigationView { get; }

        protected virtual ColorStateList GetItemIconTintColorState() => null;

        private protected override void ElementSet() => BottomNavigationView.ItemIconTintList = GetItemIconTintColorState();

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            BottomNavigationView.ItemIconTintList = GetItemIconTintColorState();
        }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    /// <summary>Once the element is set, the GoogleMap is made ready on the main thread, as Google's async map load does.</summary>
    public class MapRenderer(AContext context) : ViewRenderer<Map, MapView>(context)
    {
        /// <summary>Protected on the platform; public here so a caller can read the markers.</summary>
        public GoogleMap NativeMap { get; private set; }

        protected override MapView CreateNativeControl() => new MapView(Context);

        private protected override void ElementSet()
        {
            if (Element == null || NativeMap != null)
                return;
            new Handler(Looper.MainLooper).Post(() =>
            {
                NativeMap = new GoogleMap();
                OnMapReady(NativeMap);
            });
        }

        /// <summary>
        /// Empty here, where the Forms MapRenderer's OnMapReady also sets up the map's listeners
        /// and adds the element's pins as markers, so this map gets markers only from an override.
        /// </summary>
        protected virtual void OnMapReady(GoogleMap map)
        {
        }
    }
}
