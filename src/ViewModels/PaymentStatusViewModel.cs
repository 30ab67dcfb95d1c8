/*
 * Shows whether payment succeeded, using the bool passed as navigation data, and offers a command
 * that navigates to the main page.
 */
using System.Threading.Tasks;
using NorvoNo.Services.Navigation;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// View model for the payment status: whether the bank's page ended paid, and the way home.
    /// </summary>
    public class PaymentStatusViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;

        public PaymentStatusViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // HomeCommand has no can-execute check, so it is always enabled.
            HomeCommand = new Command(async () => await _navigationService.NavigateToAsync<MainPageViewModel>());
        }

        private bool paymentSuccess;
        public bool PaymentSuccess
        {
            get => paymentSuccess;
            set
            {
                paymentSuccess = value;
                OnPropertyChanged(nameof(PaymentSuccess));
            }
        }

        public Command HomeCommand { get; }

        public override Task<bool> InitializeAsync(object navigationData)
        {
            // The navigation data must be a bool; the unboxing cast throws for null or for any
            // other type.
            PaymentSuccess = (bool)navigationData;
            return base.InitializeAsync(navigationData);
        }
    }
}
