// Stands in for the Xamarin.Forms Android platform's start-up: Forms.Init (platform services on
// the main looper, Application.Properties kept in a file, renderer and dependency registration),
// the Export attributes, and FormsAppCompatActivity (loads the app, shows its alerts and action
// sheets as AlertDialogs, keeps the modal stack, sends pages Appearing/Disappearing and renders
// each page that appears).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.StandIn;
using Android.Support.V7.App;
using Xamarin.Forms.Internals;
using AContext = Android.Content.Context;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static bool registered;

        public static AContext Context { get; private set; }

        public static void Init(AContext activity, Bundle bundle)
        {
            Context = activity;
            LoadReferences(activity.GetType().Assembly, new HashSet<string>());
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone here; the Android platform picks Tablet or Phone from the
            // device's smallest screen width.
            Device.SetIdiom(TargetIdiom.Phone);
            if (registered)
                return;
            registered = true;
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesDeserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportCellAttribute), typeof(ExportImageSourceHandlerAttribute) });
        }

        /// <summary>The app's own assemblies, so the registrar and DependencyService find them loaded.</summary>
        static void LoadReferences(Assembly assembly, HashSet<string> seen)
        {
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                if (name.Name.StartsWith("System") || name.Name.StartsWith("Microsoft") || name.Name == "netstandard"
                    || name.Name == "mscorlib" || !seen.Add(name.Name))
                    continue;
                LoadReferences(Assembly.Load(name), seen);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute(Type handler, Type target) : HandlerAttribute(handler, target);

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute(Type handler, Type target) : HandlerAttribute(handler, target);

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportImageSourceHandlerAttribute(Type handler, Type target) : HandlerAttribute(handler, target);

    sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        /// <summary>
        /// Always Light here; on Android the requested theme follows the device's night-mode
        /// configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Fixed sizes that ignore the element type and useOldSizes, both of which the Android
        /// platform's own lookup takes into account.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Title => 24,
            NamedSize.Caption => 12,
            _ => 14
        };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws here, where the Android platform hands out the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => Phone.Opened(uri);

        /// <summary>Runs the callback on the main thread every interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var ms = (long)interval.TotalMilliseconds;
            void Tick()
            {
                if (callback())
                    Looper.MainLooper.Post(Tick, ms);
            }
            Looper.MainLooper.Post(Tick, ms);
        }

        public void QuitApplication() => Looper.MainLooper.Post(() => Phone.CurrentActivity?.Finish());

        /// <summary>
        /// An empty size request here, where the Android platform measures the native view against
        /// the given constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
    }

    /// <summary>Animation frames every 16 ms on the main looper while enabled.</summary>
    sealed class LooperTicker : Ticker
    {
        int generation;

        protected override void EnableTimer()
        {
            var current = ++generation;
            void Frame()
            {
                if (current != generation)
                    return;
                SendSignals(16);
                Looper.MainLooper.Post(Frame, 16);
            }
            Looper.MainLooper.Post(Frame, 16);
        }

        protected override void DisableTimer() => generation++;
    }

    sealed class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed metrics for one 1080x1920 screen at scale 3, where the Android platform reads the
        /// device's display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary here; the Android platform fills the system resources with device
        /// styles such as the title and body text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties as a DataContract dictionary in the app's files folder.</summary>
    sealed class PropertiesDeserializer : IDeserializer
    {
        static string FilePath => Path.Combine(Phone.FilesDir, "PropertyStore.forms");

        static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(FilePath))
                return Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>());
            using (var stream = File.OpenRead(FilePath))
                return Task.FromResult((IDictionary<string, object>)serializer.ReadObject(stream));
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(Phone.FilesDir);
            var temp = FilePath + ".tmp";
            using (var stream = File.Create(temp))
                serializer.WriteObject(stream, new Dictionary<string, object>(properties));
            File.Move(temp, FilePath, true);
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        PlatformNavigation platform;

        public static int ToolbarResource { get; set; }

        public static int TabLayoutResource { get; set; }

        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            if (ToolbarResource != 0)
                LayoutInflater.Inflate(ToolbarResource, ContentView);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => ShowAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => ShowActionSheet(args));
            platform = new PlatformNavigation(application);
            application.NavigationProxy.Inner = platform;
            application.SendStart();
            platform.ShowMainPage();
        }

        public override void OnBackPressed()
        {
            if (platform != null && platform.BackPressed())
                return;
            if (Application.Current.MainPage?.SendBackButtonPressed() == true)
                return;
            base.OnBackPressed();
        }

        protected override void OnDestroy()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            platform?.Detach();
            base.OnDestroy();
        }

        void ShowAlert(AlertArguments args)
        {
            var builder = new AlertDialog.Builder(this).SetTitle(args.Title).SetMessage(args.Message);
            if (args.Accept != null)
                builder.SetPositiveButton(args.Accept, (s, e) => args.SetResult(true));
            builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(false));
            builder.Show();
        }

        void ShowActionSheet(ActionSheetArguments args)
        {
            var items = (args.Buttons ?? Enumerable.Empty<string>()).ToArray();
            var builder = new AlertDialog.Builder(this).SetTitle(args.Title).SetItems(items, (s, e) => args.SetResult(items[e.Which]));
            if (args.Cancel != null)
                builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(args.Cancel));
            if (args.Destruction != null)
                builder.SetPositiveButton(args.Destruction, (s, e) => args.SetResult(args.Destruction));
            builder.Show();
        }
    }

    /// <summary>
    /// The platform's part of navigation: the modal stack, and Appearing/Disappearing for the page
    /// the screen shows (the top modal or MainPage, down through each container's CurrentPage).
    /// </summary>
    sealed class PlatformNavigation : INavigation
    {
        readonly Application app;
        readonly List<Page> modals = new List<Page>();
        readonly Dictionary<Page, Page> currents = new Dictionary<Page, Page>();
        Page mainPage;

        public PlatformNavigation(Application app)
        {
            this.app = app;
            app.PropertyChanged += AppPropertyChanged;
            app.PageAppearing += PageAppearing;
        }

        Page Top => modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;

        public IReadOnlyList<Page> ModalStack => modals.ToList();

        public IReadOnlyList<Page> NavigationStack => new Page[0];

        public void ShowMainPage()
        {
            mainPage = app.MainPage;
            Refresh();
            mainPage?.SendAppearing();
        }

        public void Detach()
        {
            app.PropertyChanged -= AppPropertyChanged;
            app.PageAppearing -= PageAppearing;
            foreach (var page in currents.Keys)
            {
                page.PropertyChanged -= ContainerPropertyChanged;
                page.ChildAdded -= ContainerChildAdded;
            }
            currents.Clear();
        }

        /// <summary>The top modal takes the back button first; unhandled, it is popped.</summary>
        public bool BackPressed()
        {
            if (modals.Count == 0)
                return false;
            if (!modals[modals.Count - 1].SendBackButtonPressed())
                PopModalAsync();
            return true;
        }

        void AppPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Application.MainPage))
                return;
            var old = mainPage;
            mainPage = app.MainPage;
            Refresh();
            if (modals.Count > 0)
                return;
            old?.SendDisappearing();
            mainPage?.SendAppearing();
        }

        void PageAppearing(object sender, Page page)
        {
            if (!(page is IPageContainer<Page>))
                Phone.Write($"page: {page.GetType().Name} \"{page.Title}\"");
            Platform.RenderShown(page, Forms.Context);
        }

        void ContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "CurrentPage")
                return;
            var container = (Page)sender;
            var old = currents[container];
            var now = ((IPageContainer<Page>)container).CurrentPage;
            currents[container] = now;
            Refresh();
            if (old == now || !IsShown(container))
                return;
            old?.SendDisappearing();
            now?.SendAppearing();
        }

        void ContainerChildAdded(object sender, ElementEventArgs e) => Refresh();

        bool IsShown(Page page)
        {
            for (var p = Top; p != null; p = (p as IPageContainer<Page>)?.CurrentPage)
                if (p == page)
                    return true;
            return false;
        }

        /// <summary>Every page of MainPage and the modals is live on the platform; containers are watched.</summary>
        void Refresh()
        {
            Walk(app.MainPage);
            foreach (var page in modals.ToList())
                Walk(page);
        }

        void Walk(Page page)
        {
            if (page == null)
                return;
            page.IsPlatformEnabled = true;
            if (page is IPageContainer<Page> container && !currents.ContainsKey(page))
            {
                currents[page] = container.CurrentPage;
                page.PropertyChanged += ContainerPropertyChanged;
                page.ChildAdded += ContainerChildAdded;
            }
            foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>())
                Walk(child);
        }

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

        /// <summary>
        /// The animated flag is ignored and the returned task is already complete, so no transition
        /// is ever awaited.
        /// </summary>
        public Task PushModalAsync(Page modal, bool animated)
        {
            var under = Top;
            modals.Add(modal);
            Refresh();
            under?.SendDisappearing();
            modal.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var modal = modals[modals.Count - 1];
            modals.RemoveAt(modals.Count - 1);
            modal.SendDisappearing();
            Top?.SendAppearing();
            return Task.FromResult(modal);
        }

        static InvalidOperationException NoNavigationPage() =>
            new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public void InsertPageBefore(Page page, Page before) => throw NoNavigationPage();
        public Task<Page> PopAsync() => throw NoNavigationPage();
        public Task<Page> PopAsync(bool animated) => throw NoNavigationPage();
        public Task PopToRootAsync() => throw NoNavigationPage();
        public Task PopToRootAsync(bool animated) => throw NoNavigationPage();
        public Task PushAsync(Page page) => throw NoNavigationPage();
        public Task PushAsync(Page page, bool animated) => throw NoNavigationPage();
        public void RemovePage(Page page) => throw NoNavigationPage();
    }
}
