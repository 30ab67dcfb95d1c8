/*
 * Code-behind for the main page that listens for app messages only while the page is shown. On
 * appearing it subscribes to search and download-complete messages and marshals each onto the main
 * thread, either to navigate to the search list or to reload the view model's data. On
 * disappearing it unsubscribes both.
 */
using NorvoNo.Messages;
using NorvoNo.Services.Navigation;
using NorvoNo.ViewModels;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageView : ContentPage
    {
        readonly INavigationService navigationService;
        readonly MainPageViewModel mainPageViewModel;

        public MainPageView()
        {
            InitializeComponent();
            // InitializeComponent sets the BindingContext from XAML, so this cast must come after
            // it.
            mainPageViewModel = (MainPageViewModel)BindingContext;
            navigationService = ViewModelLocator.Resolve<INavigationService>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<SearchBooks>(this, MessageKeys.NavigateToSearch, async message =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await navigationService.NavigateToAsync<SearchListViewModel>(message.SearchKey);
                });
            });

            MessagingCenter.Subscribe<DownloadComplete>(this, MessageKeys.DownloadComplete, async message =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await mainPageViewModel.IntitiateData();

                    // Busy is cleared only after the data reload has finished.
                    mainPageViewModel.IsBusy = false;
                });

            });

            // The cart count is read again on each appearance, so it reflects App.CartItems
            // whenever the page returns.
            mainPageViewModel.CartItemCount = App.CartItems.Count;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<SearchBooks>(this, MessageKeys.NavigateToSearch);
            MessagingCenter.Unsubscribe<DownloadComplete>(this, MessageKeys.DownloadComplete);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so back does nothing here.
            return true;
        }
    }
}
