// Stand-in for the phone: the platform services Xamarin.Forms needs (Android sizes, a real timer,
// the main thread is the caller), the page lifecycle a renderer drives for the loaded application
// (Appearing/Disappearing of the page on top) and the rows a list renderer would make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Garvonia.Host
{
    public static class HeadlessPlatform
    {
        static Page _shown;

        public static void Init()
        {
            // As in an app bundle, the app's libraries are all loaded before the first XAML looks for
            // their XML namespaces.
            foreach (var library in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                try
                {
                    Assembly.LoadFrom(library);
                }
                catch (BadImageFormatException)
                {
                }
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        /// <summary>The views a list renderer makes for the items of a CollectionView, as its children.</summary>
        public static IList<View> RealizeItems(ItemsView list)
        {
            var views = new List<View>();
            foreach (var item in list.ItemsSource ?? Enumerable.Empty<object>())
            {
                var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                var view = (View)template.CreateContent();
                view.BindingContext = item;
                list.AddLogicalChild(view);
                views.Add(view);
            }
            return views;
        }

        /// <summary>The phone runs this application: from now on the page on top appears and the one it covers disappears.</summary>
        public static void LoadApplication(Application app)
        {
            _shown = null;
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Update(app); };
            app.ModalPushed += (s, e) => Update(app);
            app.ModalPopped += (s, e) => Update(app);
            Update(app);
        }

        static void Update(Application app)
        {
            var top = app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
            if (top is NavigationPage navigationPage)
            {
                navigationPage.PropertyChanged -= OnNavigationChanged;
                navigationPage.PropertyChanged += OnNavigationChanged;
                top = navigationPage.CurrentPage;
            }
            if (top == _shown)
                return;
            var hidden = _shown;
            _shown = top;
            hidden?.SendDisappearing();
            top?.SendAppearing();
        }

        static void OnNavigationChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(NavigationPage.CurrentPage))
                Update(Application.Current);
        }

        class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// The system dictionary is always empty, whereas a real platform fills it with its
            /// built-in text styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// The theme is always Dark here, whatever the device setting, while Android reports
            /// the system's light or dark mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Dark;

            public void BeginInvokeOnMainThread(Action action) => action();

            public Ticker CreateTicker() => new NoAnimationTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            public Color GetNamedColor(string name) => Color.Default;

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 12,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Title => 24,
                NamedSize.Header => 14,
                NamedSize.Subtitle => 16,
                NamedSize.Caption => 12,
                _ => 14
            };

            /// <summary>
            /// Every native view measures zero by zero, where a platform renderer reports the
            /// native control's size, so anything sized by its content lays out with no size.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();

            /// <summary>
            /// The link is only written to the console, where a device would hand it to another app
            /// to open.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine($"[Uri] {uri}");

            public void QuitApplication() => Environment.Exit(0);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
            }
        }

        /// <summary>The app's own storage: a folder under the temporary one.</summary>
        class Storage : IIsolatedStorageFile
        {
            static readonly string Root = Path.Combine(Path.GetTempPath(), "Garvonia.Host");

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(Root, path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(Root, path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(Root, path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTime(Path.Combine(Root, path)));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Path.Combine(Root, path), mode, access, share));
        }

        /// <summary>Nothing is drawn, so an animation jumps to its end.</summary>
        class NoAnimationTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }
}
