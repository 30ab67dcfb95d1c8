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
            // the payment status shows without waiting for the response.
            if (e.Url.Contains("elnera_app_sampath_complete"))
            {
                App.CartItems.Clear();
                App.SelectedDeliveryAgent = string.Empty;
                _navigationService.NavigateToAsync<PaymentStatusViewModel>(true);
            }

        }
        private void webviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            labelLoading.IsVisible = false;
            // The failure marker shows the payment status and leaves the cart untouched; the
            // success marker was handled while navigating.
            if (e.Url.Contains("elnera_app_sampath_incomplete"))
            {
                _navigationService.NavigateToAsync<PaymentStatusViewModel>(false);
            }

        }
    }
}
