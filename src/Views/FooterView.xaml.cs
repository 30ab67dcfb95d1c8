/*
 * Drives a four-tab footer bar for home, notifications, bookshelf and profile. The constructor
 * highlights the tab stored in App.ActiveFooterTab. Each tap handler clears every tab with Reset,
 * highlights its own tab, records it in App.ActiveFooterTab and navigates through the shared
 * navigation service. The notification, bookshelf and profile handlers first check the stored user
 * id, and send a signed-out user to sign-in instead, passing along which tab was tapped. Every
 * handler marks the page being left as busy while navigation runs.
 */
using System;
using NorvoNo.Helpers;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.Views {
    
    
    public partial class FooterView : ContentView {
        
        /// <summary>
        /// Resolved from the locator in the constructor. Its CurrentPageViewModel changes with
        /// navigation, so each handler captures the page being left before awaiting.
        /// </summary>
        private readonly INavigationService _navigationService;
        
        /// <summary>
        /// Read only through userId, to choose between the tab's own page and sign-in.
        /// </summary>
        private readonly ISettingsService _settingsService;
        
        // Read at each tap, so a sign-in or log out after this view was built counts. Zero is
        // treated as signed out.
        private int userId => Convert.ToInt32(this._settingsService.UserId);
        
        public FooterView() {
            this.InitializeComponent();
            this._navigationService = ViewModelLocator.Resolve<INavigationService>();
            this._settingsService = ViewModelLocator.Resolve<ISettingsService>();
            // Each matched case returns early, so Reset runs only when the stored tab is none of
            // the four. In a matched case, the other three tabs keep whatever look they were
            // created with.
            switch (App.ActiveFooterTab) {
                case ActiveTab.Home:
                    // The image name ending in _selected, the 27B505 label colour and the visible
                    // bar together make up the highlighted style that Reset undoes.
                    this.home.Source = "home_selected";
                    this.homeLabel.TextColor = Color.FromHex("27B505");
                    this.homeBar.IsVisible = true;
                    return;
                case ActiveTab.Notification:
                    this.notification.Source = "notification_selected";
                    this.notificationLabel.TextColor = Color.FromHex("27B505");
                    this.notificationBar.IsVisible = true;
                    return;
                case ActiveTab.BookShelf:
                    this.bookshelf.Source = "bookshelf_selected";
                    this.bookshelfLabel.TextColor = Color.FromHex("27B505");
                    this.bookshelfBar.IsVisible = true;
                    return;
                case ActiveTab.Profile:
                    this.profile.Source = "profile_selected";
                    this.profileLabel.TextColor = Color.FromHex("27B505");
                    this.profileBar.IsVisible = true;
                    return;
            }
            this.Reset();
        }
        
        private async void Home_Tapped(object sender, EventArgs e) {
            // Captured now because the busy flag is cleared on this same view model after the
            // await, when CurrentPageViewModel may already be the new page.
            var leaving = this._navigationService.CurrentPageViewModel;
            // Clearing all tabs first leaves exactly one tab highlighted after the tap.
            this.Reset();
            this.home.Source = "home_selected";
            this.homeLabel.TextColor = Color.FromHex("27B505");
            this.homeBar.IsVisible = true;
            // Stored so any FooterView constructed later starts with Home highlighted. Unlike the
            // other handlers, Home navigates without checking userId.
            App.ActiveFooterTab = ActiveTab.Home;
            // IsBusy is set on the page being left, before the await, so it shows busy while the
            // next page loads, and is cleared once it has loaded, for when the user comes back.
            this._navigationService.CurrentPageViewModel.IsBusy = true;
            await _navigationService.NavigateToAsync<MainPageViewModel>();
            leaving.IsBusy = false;
        }
        
        private async void Notifications_Tapped(object sender, EventArgs e) {
            var leaving = this._navigationService.CurrentPageViewModel;
            this.Reset();
            this.notification.Source = "notification_selected";
            this.notificationLabel.TextColor = Color.FromHex("27B505");
            this.notificationBar.IsVisible = true;
            App.ActiveFooterTab = ActiveTab.Notification;
            // With a user id of 42, this goes straight to notifications. With 0, sign-in is shown
            // instead, while the Notification tab stays highlighted and recorded.
            if (this.userId != 0) {
                this._navigationService.CurrentPageViewModel.IsBusy = true;
                await this._navigationService.NavigateToAsync<NotificationViewModel>();
            }
            else {
                BookViewNavigationParam param = new BookViewNavigationParam();
                // Tells the sign-in page that it was reached from the notification tab.
                param.NavigationType = NavigationTypes.FromFooterNotification;
                this._navigationService.CurrentPageViewModel.IsBusy = true;
                await this._navigationService.NavigateToAsync<SignInViewModel>(param);
            }
            leaving.IsBusy = false;
        }
        
        private async void Bookshelf_Tapped(object sender, EventArgs e) {
            var leaving = this._navigationService.CurrentPageViewModel;
            this.Reset();
            this.bookshelf.Source = "bookshelf_selected";
            this.bookshelfLabel.TextColor = Color.FromHex("27B505");
            this.bookshelfBar.IsVisible = true;
            App.ActiveFooterTab = ActiveTab.BookShelf;
            // A signed-in user goes to the bookshelf, and a zero id goes to sign-in. Either way,
            // the tab is already highlighted and stored above.
            if (this.userId != 0) {
                this._navigationService.CurrentPageViewModel.IsBusy = true;
                await this._navigationService.NavigateToAsync<BookShelfViewModel>();
            }
            else {
                BookViewNavigationParam param = new BookViewNavigationParam();
                // Marks sign-in as reached from the bookshelf tab.
                param.NavigationType = NavigationTypes.FromFooterBookShelf;
                this._navigationService.CurrentPageViewModel.IsBusy = true;
                await this._navigationService.NavigateToAsync<SignInViewModel>(param);
            }
            leaving.IsBusy = false;
        }
        
        private async void Profile_Tapped(object sender, EventArgs e) {
            var leaving = this._navigationService.CurrentPageViewModel;
            this.Reset();
            this.profile.Source = "profile_selected";
            this.profileLabel.TextColor = Color.FromHex("27B505");
            this.profileBar.IsVisible = true;
            App.ActiveFooterTab = ActiveTab.Profile;
            // A zero id means signed out, so the profile page is reached only with a non-zero id.
            if (this.userId != 0) {
                this._navigationService.CurrentPageViewModel.IsBusy = true;
                await this._navigationService.NavigateToAsync<MyProfileViewModel>();
            }
            else {
                BookViewNavigationParam param = new BookViewNavigationParam();
                // Marks sign-in as reached from the profile tab.
                param.NavigationType = NavigationTypes.FromFooterProfile;
                this._navigationService.CurrentPageViewModel.IsBusy = true;
                await this._navigationService.NavigateToAsync<SignInViewModel>(param);
            }
            leaving.IsBusy = false;
        }
        
        /// <summary>
        /// Puts all four tabs into the unselected look: plain image name, black label and hidden
        /// bar. Callers then highlight at most one tab again.
        /// </summary>
        public void Reset() {
            this.home.Source = "home";
            this.homeLabel.TextColor = Color.Black;
            this.homeBar.IsVisible = false;
            this.notification.Source = "notification";
            this.notificationLabel.TextColor = Color.Black;
            this.notificationBar.IsVisible = false;
            this.bookshelf.Source = "bookshelf";
            this.bookshelfLabel.TextColor = Color.Black;
            this.bookshelfBar.IsVisible = false;
            this.profile.Source = "profile";
            this.profileLabel.TextColor = Color.Black;
            this.profileBar.IsVisible = false;
        }
    }
}
