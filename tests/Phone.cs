using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NorvoNo.Host;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.Settings;
using NorvoNo.Services.SignIn;
using NorvoNo.Services.SignUp;
using NorvoNo.Stubs.Server;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorvoNo.Tests
{
    /// <summary>
    /// One phone for the whole test run, as the platform would start it: a fresh data folder, the
    /// stub shop server on a free loopback port, the app on the stand-in host.
    /// </summary>
    public static class Phone
    {
        private static App _app;

        public static ShopData Shop { get; private set; }
        public static ISettingsService Settings => ViewModelLocator.Resolve<ISettingsService>();

        /// <summary>
        /// Starts the phone on the first call; later calls take the calling thread as the main thread.
        /// </summary>
        public static void Start()
        {
            PhoneHost.Init();
            if (_app != null)
                return;
            var folder = Path.Combine(Path.GetTempPath(), "norvono-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            PhoneHost.DataFolder = Path.Combine(folder, "NorvoNo");

            Shop = ShopData.LoadSeed();
            var server = ShopServer.Create("http://127.0.0.1:0", Shop);
            server.StartAsync().GetAwaiter().GetResult();

            _app = new App();
            Settings.ShopApiBaseUrl = server.Urls.First();
            PhoneHost.Start(_app);
            WaitForHome();
        }

        /// <summary>
        /// Back to a signed-out home page with an empty cart, as after a fresh start.
        /// </summary>
        public static void Home()
        {
            Start();
            Settings.AuthAccessToken = null;
            Settings.UserId = null;
            App.CartItems.Clear();
            App.SelectedDeliveryAgent = string.Empty;
            App.ActiveFooterTab = Helpers.ActiveTab.Home;
            PhoneHost.AlertAnswer = true;
            PhoneHost.ClearAlerts();
            Run(ViewModelLocator.Resolve<INavigationService>().InitializeAsync());
            WaitForHome();
        }

        public static void SignIn(string user = "reader", string password = "reader123")
        {
            var response = Run(ViewModelLocator.Resolve<ISignInService>().SignInRequest(user, password));
            Settings.AuthAccessToken = response.Token;
            Settings.UserId = response.UserId;
        }

        /// <summary>
        /// A user of its own, for a test that changes addresses or orders: signed up with a unique
        /// name, which is also the password.
        /// </summary>
        public static string NewUser()
        {
            Start();
            string name = "user" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var response = Run(ViewModelLocator.Resolve<ISignUpService>().SignUpRequest(name, name + "@example.com", name, "", "", "", ""));
            Assert.False(string.IsNullOrEmpty(response?.Token));
            return name;
        }

        /// <summary>
        /// The home page of a signed-in user.
        /// </summary>
        public static void HomeSignedIn(string user = "reader", string password = "reader123")
        {
            Home();
            SignIn(user, password);
            Run(ViewModelLocator.Resolve<INavigationService>().InitializeAsync());
            WaitForHome();
        }

        public static void WaitForHome()
        {
            Show<Views.MainPageView>();
            PhoneHost.Pump(() => ((ViewModelBase)PhoneHost.CurrentPage.BindingContext).IsBusy == false);
            PhoneHost.RunUntilIdle();
        }

        /// <summary>
        /// Waits until the page of this type shows and has settled, and gives its view model.
        /// </summary>
        public static TViewModel Show<TView, TViewModel>() where TView : Page
        {
            Show<TView>();
            return (TViewModel)PhoneHost.CurrentPage.BindingContext;
        }

        public static TView Show<TView>() where TView : Page
        {
            PhoneHost.Pump(() => PhoneHost.CurrentPage is TView);
            PhoneHost.RunUntilIdle();
            return (TView)PhoneHost.CurrentPage;
        }

        public static void Tap(string text)
        {
            var element = PhoneHost.FindText(text);
            Assert.True(element != null, $"No \"{text}\" on {PhoneHost.CurrentPage.GetType().Name}:\n{PhoneHost.Describe()}");
            PhoneHost.Tap(element);
            PhoneHost.RunUntilIdle();
        }

        public static void Type(string placeholder, string text)
        {
            PhoneHost.Enter(PhoneHost.Find<InputView>(v => v.Placeholder == placeholder), text);
            PhoneHost.RunUntilIdle();
        }

        public static string Screen => PhoneHost.Describe();

        public static T Run<T>(Task<T> task)
        {
            PhoneHost.Pump(() => task.IsCompleted);
            return task.GetAwaiter().GetResult();
        }

        public static void Run(Task task)
        {
            PhoneHost.Pump(() => task.IsCompleted);
            task.GetAwaiter().GetResult();
        }
    }
}
