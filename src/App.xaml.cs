using System;
using System.Threading.Tasks;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;
using NorvoNo.Services.Navigation;
using System.Collections.Generic;
using NorvoNo.ViewModels;
using NorvoNo.Helpers;
using NorvoNo.Database;
using NorvoNo.Services.MasterData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo
{
    public partial class App : Application
    {
        #region Service Members

        private ISettingsService _settingsService;

        public static INorvoNoDatabase ElneraDatabase;
        public static List<ShoppingCartItemModel> CartItems;
        public static string SelectedDeliveryAgent;
        public static ActiveTab ActiveFooterTab;

        #endregion

        public App()
        {
            //Required for CollectionView, SwipeView, and RadioButton
            Device.SetFlags(new[] { "AppTheme_Experimental", "SwipeView_Experimental", "CollectionView_Experimental", "RadioButton_Experimental", "Expander_Experimental" });
            // InitializeComponent must run after Device.SetFlags, because the experimental
            // controls have to be enabled before any XAML that uses them loads.
            InitializeComponent();
            // The page template with header and footer that BookDetailsView uses; they bind to the
            // page's view model, as the content does.
            Resources.Add("PageTemplate", new ControlTemplate(() =>
            {
                var layout = CreatePageTemplateLayout();
                layout.SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: RelativeBindingSource.TemplatedParent));
                return layout;
            }));

            InitApp();
        }

        private void InitApp()
        {
            // Any failure here is swallowed, so resolving a service can fail silently and leave
            // ElneraDatabase or CartItems null for later use.
            try
            {
                _settingsService = ViewModelLocator.Resolve<ISettingsService>();
                ElneraDatabase = ViewModelLocator.Resolve<INorvoNoDatabase>();
                ViewModelLocator.Resolve<MasterDataService>().Start();
                CartItems = new List<ShoppingCartItemModel>();
                // An empty string, not null, marks that no delivery agent is chosen.
                SelectedDeliveryAgent = string.Empty;
                ActiveFooterTab = ActiveTab.Home;
            }
            catch(Exception)
            {

            }
        }

        private Task InitNavigation()
        {
            var navigationService = ViewModelLocator.Resolve<INavigationService>();
            return navigationService.InitializeAsync();
        }




        /// <summary>
        /// async void is needed to match the OnStart override, so an exception from InitNavigation
        /// is not returned to any caller. The first page only appears once InitializeAsync
        /// finishes.
        /// </summary>
        protected override async void OnStart()
        {
            await InitNavigation();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
