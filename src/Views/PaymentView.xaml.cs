using System;
using NorvoNo.Services.Navigation;
using Xamarin.Forms;
using NorvoNo.ViewModels.Base;
using NorvoNo.ViewModels;

namespace NorvoNo.Views
{
    public partial class PaymentView : ContentPage
    {
        private INavigationService _navigationService;

        public PaymentView(string paymentUrl)
        {
            InitializeComponent();
            payment.IsVisible = true;
            paymentView.Source = paymentUrl;
            _navigationService = ViewModelLocator.Resolve<INavigationService>();
        }

        private void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            labelLoading.IsVisible = true;
            // The success marker is checked before the page loads, so the cart is emptied and
            // navigation home starts without waiting for the response.
            if (e.Url.Contains("elnera_app_sampath_complete"))
            {
                App.CartItems.Clear();
                _navigationService.NavigateToAsync<MainPageViewModel>();
            }

        }
        private void webviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            labelLoading.IsVisible = false;
            // The failure marker only returns home and leaves the cart untouched.
            if (e.Url.Contains("elnera_app_sampath_incomplete"))
            {
                _navigationService.NavigateToAsync<MainPageViewModel>();
            }
            // An "_incomplete" URL never matches this check, because "sampath_incomplete" does not
            // contain "sampath_complete".
            if (e.Url.Contains("elnera_app_sampath_complete"))
            {
                App.CartItems.Clear();
                _navigationService.NavigateToAsync<MainPageViewModel>();
            }

        }
    }
}
