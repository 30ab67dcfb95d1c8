// Stands in for the phone platform: sets Xamarin.Forms up without renderers and does the platform's part
// (main loop, alerts, Appearing/Disappearing, web views, app properties). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorvoNo.Host
{
    // An alert the app showed, and the answer the "user" gave.
    public sealed class HostAlert
    {
        public string Title { get; internal set; }

        public string Message { get; internal set; }

        public IReadOnlyList<string> Buttons { get; internal set; }

        public bool Answer { get; internal set; }

        public override string ToString() =>
            $"{Title} | {Message} [{string.Join(", ", Buttons)}] -> {Answer}";
    }

    public static partial class PhoneHost
    {
        private static readonly object _gate = new object();
        private static readonly object _subscriber = new object();
        private static readonly HashSet<Application> _hookedApps = new HashSet<Application>();
        private static readonly HashSet<NavigationPage> _hookedNavigationPages = new HashSet<NavigationPage>();
        private static readonly List<HostAlert> _alerts = new List<HostAlert>();
        private static string _dataFolder;
        private static bool _started;

        public static MainLoop Loop { get; private set; }

        // Guard against hangs only; no test should depend on timing.
        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

        // The user's answer to the next alerts: true = accept ("Yes", "OK"), false = cancel ("No").
        public static bool AlertAnswer { get; set; } = true;

        public static IReadOnlyList<HostAlert> Alerts
        {
            get
            {
                lock (_alerts)
                {
                    return _alerts.ToList();
                }
            }
        }

        // Where Application.Properties are kept: the user's local data folder, as a phone keeps an app's data.
        // A test may point it at a temp folder (before the App reads its properties).
        public static string DataFolder
        {
            get
            {
                if (_dataFolder == null)
                {
                    var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                    _dataFolder = Path.Combine(local, "NorvoNo");
                }
                return _dataFolder;
            }
            set => _dataFolder = value;
        }

        // Sets Xamarin.Forms up once per process; every call makes the calling thread the main thread.
        public static void Init()
        {
            lock (_gate)
            {
                if (Loop != null)
                {
                    Loop.Attach();
                    return;
                }
                Loop = new MainLoop();
                Loop.Attach();
                Device.PlatformServices = new PlatformServices(Loop);
                Device.Info = new HostDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                DependencyService.Register<IDeserializer, PropertiesStore>();
                MessagingCenter.Subscribe<Page, AlertArguments>(_subscriber, Page.AlertSignalName, OnAlert);
            }
        }

        // Does what the platform does with a new App: shows its pages and starts it (Application.SendStart).
        public static void Start(Application app)
        {
            Init();
            if (_hookedApps.Add(app))
            {
                app.DescendantAdded += (s, e) => Adopt(e.Element);
                app.PropertyChanging += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage) && _started && ModalStack(app).Count == 0)
                    {
                        app.MainPage?.SendDisappearing();
                    }
                };
                app.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage) && app.MainPage != null)
                    {
                        AdoptTree(app.MainPage);
                        if (_started && ModalStack(app).Count == 0)
                        {
                            app.MainPage.SendAppearing();
                        }
                    }
                };
                app.ModalPushing += (s, e) =>
                {
                    AdoptTree(e.Modal);
                    TopPage(app)?.SendDisappearing();
                };
                app.ModalPushed += (s, e) => e.Modal.SendAppearing();
                app.ModalPopping += (s, e) => e.Modal.SendDisappearing();
                app.ModalPopped += (s, e) => TopPage(app)?.SendAppearing();
            }
            if (app.MainPage != null)
            {
                AdoptTree(app.MainPage);
            }
            _started = false;
            app.SendStart();
            _started = true;
            TopPage(app)?.SendAppearing();
            Loop.RunQueued();
        }

        // Runs the main loop until `until` holds (throws after Timeout).
        public static void Pump(Func<bool> until, TimeSpan? timeout = null)
        {
            Init();
            Loop.Pump(until, timeout ?? Timeout);
        }

        // Runs the main loop until no async void operation is pending and no work is queued.
        public static void RunUntilIdle(TimeSpan? timeout = null)
        {
            Pump(() => Loop.IsIdle, timeout);
        }

        public static void ClearAlerts()
        {
            lock (_alerts)
            {
                _alerts.Clear();
            }
        }

        private static void OnAlert(Page page, AlertArguments args)
        {
            // A one-button alert only closes: DisplayAlert(title, message, cancel) gives false.
            var answer = args.Accept != null && AlertAnswer;
            lock (_alerts)
            {
                _alerts.Add(new HostAlert
                {
                    Title = args.Title,
                    Message = args.Message,
                    Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToList(),
                    Answer = answer,
                });
            }
            Loop.Post(_ => args.SetResult(answer), null);
        }

        private static void AdoptTree(Element root)
        {
            Adopt(root);
            foreach (var element in root.Descendants())
            {
                Adopt(element);
            }
        }

        // What a renderer would do for an element that joins the app.
        private static void Adopt(Element element)
        {
            switch (element)
            {
                case NavigationPage navigationPage:
                    navigationPage.IsPlatformEnabled = true;
                    HookNavigationPage(navigationPage);
                    break;
                case Page page:
                    page.IsPlatformEnabled = true;
                    break;
                case WebView webView:
                    WebViewLoader.Watch(webView);
                    break;
            }
        }

        // A shown NavigationPage raises Disappearing/Appearing as its current page changes.
        private static void HookNavigationPage(NavigationPage navigationPage)
        {
            if (!_hookedNavigationPages.Add(navigationPage))
            {
                return;
            }
            navigationPage.PropertyChanging += (s, e) =>
            {
                if (e.PropertyName == nameof(NavigationPage.CurrentPage) && IsShown(navigationPage))
                {
                    navigationPage.CurrentPage?.SendDisappearing();
                }
            };
            navigationPage.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(NavigationPage.CurrentPage) && IsShown(navigationPage))
                {
                    navigationPage.CurrentPage?.SendAppearing();
                }
            };
        }

        private static bool IsShown(Page page) => _started && ShownPages().Contains(page);

        private static IReadOnlyList<Page> ModalStack(Application app) =>
            app.MainPage?.Navigation.ModalStack ?? (IReadOnlyList<Page>)Array.Empty<Page>();

        private static Page TopPage(Application app)
        {
            var modals = ModalStack(app);
            return modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
        }

        // The top page and the pages it shows inside it, outermost first.
        private static List<Page> ShownPages()
        {
            var pages = new List<Page>();
            var page = Application.Current == null ? null : TopPage(Application.Current);
            while (page != null)
            {
                pages.Add(page);
                switch (page)
                {
                    case NavigationPage navigationPage:
                        page = navigationPage.CurrentPage;
                        break;
                    case FlyoutPage flyoutPage:
                        page = flyoutPage.Detail;
                        break;
                    case IPageContainer<Page> container:
                        page = container.CurrentPage;
                        break;
                    default:
                        page = null;
                        break;
                }
            }
            return pages;
        }
    }
}
