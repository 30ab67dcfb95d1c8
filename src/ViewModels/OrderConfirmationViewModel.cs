/*
 * Prepares the checkout page and places the order. InitializeAsync copies the app-wide cart into
 * CartItems, sums its total and then loads the user's default shipping and billing addresses.
 * ExecutePlaceOrderCommand builds the order from those addresses, the cart lines and the coupon
 * code, sends it, and pushes the payment page for the URL the server returns. Changing an address
 * first records which type is being changed, then navigates to the address list with this view
 * model as navigation data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NorvoNo.Helpers;
using NorvoNo.JSONResponses.Order;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.Order;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;
using NorvoNo.Views;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// View model for the order confirmation: the user's default delivery and billing addresses,
    /// the cart and its total; placing the order opens the bank's payment page.
    /// </summary>
    public class OrderConfirmationViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly ISettingsService _settingsService;
        private readonly IProfileInfoService _profileInfoService;
        private readonly IOrderInfoService _orderInfoService;

        public OrderConfirmationViewModel(INavigationService navigationService, ISettingsService settingsService,
            IProfileInfoService profileInfoService, IOrderInfoService orderInfoService)
        {
            _navigationService = navigationService;
            _settingsService = settingsService;
            _profileInfoService = profileInfoService;
            _orderInfoService = orderInfoService;
            CartItems = new ObservableCollection<ShoppingCartItemModel>();
            // Both commands can run only while IsBusy is false; ChangeAddressCommand takes the
            // AddressType to change as its parameter.
            ChangeAddressCommand = new Command<AddressType>(async (x) => await ExecuteChangeAddressCommand(x), (x) => !IsBusy);
            PlaceOrderCommand = new Command(async () => await ExecutePlaceOrderCommand(), () => !IsBusy);
        }

        /// <summary>
        /// Set just before navigating to the address list, to say whether the delivery or the
        /// billing address is being changed.
        /// </summary>
        private AddressType addressTypeToChange;
        public AddressType AddressTypeToChange
        {
            get => addressTypeToChange;
            set
            {
                addressTypeToChange = value;
                OnPropertyChanged(nameof(AddressTypeToChange));
            }
        }

        private UserAddressModel deliveryAddress;
        public UserAddressModel DeliveryAddress
        {
            get => deliveryAddress;
            set
            {
                deliveryAddress = value;
                OnPropertyChanged(nameof(DeliveryAddress));
            }
        }

        private UserAddressModel billingAddress;
        public UserAddressModel BillingAddress
        {
            get => billingAddress;
            set
            {
                billingAddress = value;
                OnPropertyChanged(nameof(BillingAddress));
            }
        }

        private ObservableCollection<ShoppingCartItemModel> cartItems;
        public ObservableCollection<ShoppingCartItemModel> CartItems
        {
            get => cartItems;
            set
            {
                cartItems = value;
                OnPropertyChanged(nameof(CartItems));
            }
        }

        private decimal totalValue;
        public decimal TotalValue
        {
            get => totalValue;
            set
            {
                totalValue = value;
                OnPropertyChanged(nameof(TotalValue));
            }
        }

        private string couponCode;
        public string CouponCode
        {
            get => couponCode;
            set
            {
                couponCode = value;
                OnPropertyChanged(nameof(CouponCode));
            }
        }

        public Command ChangeAddressCommand { get; }
        public Command PlaceOrderCommand { get; }

        private async Task LoadAddresses()
        {
            // Fetches every address of the user; only the first default address of each type is
            // used.
            List<AddressResponse> addresses = await _profileInfoService.GetAllAddresses(Convert.ToInt32(_settingsService.UserId));
            // A null list leaves both addresses as they were, for example from an earlier
            // initialization.
            if (addresses == null)
                return;
            // With no default shipping address, FirstOrDefault gives null and ToModel passes it
            // on, which later blocks placing the order.
            DeliveryAddress = ToModel(addresses.FirstOrDefault(w => w.AddressType == AddressType.shipping && w.IsDefault));
            BillingAddress = ToModel(addresses.FirstOrDefault(w => w.AddressType == AddressType.billing && w.IsDefault));
        }

        /// <summary>
        /// Copies a server address into the bindable model field by field; a null input gives null.
        /// </summary>
        private static UserAddressModel ToModel(AddressResponse address)
        {
            if (address == null)
                return null;
            return new UserAddressModel()
            {
                AddressId = address.AddressId,
                AddressType = address.AddressType,
                Fullname = address.Fullname,
                Address1 = address.Address1,
                Address2 = address.Address2,
                PostalCode = address.PostalCode,
                Locality = address.Locality,
                Country = address.Country,
                MobileNum = address.MobileNum,
                IsDefault = address.IsDefault
            };
        }

        /// <summary>
        /// The address list reads the type to change from this view model, and comes back here
        /// once a new default is chosen.
        /// </summary>
        private async Task ExecuteChangeAddressCommand(AddressType addressType)
        {
            AddressTypeToChange = addressType;
            await _navigationService.NavigateToAsync<ChangeDeliveryAddressViewModel>(this);
        }

        private async Task ExecutePlaceOrderCommand()
        {
            // Both addresses are required because their ids go into the order; this check runs
            // before IsBusy is set.
            if (DeliveryAddress == null || BillingAddress == null)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please choose a delivery and a billing address.", "OK");
                return;
            }
            IsBusy = true;
            var order = new CreateOrderInfoModel()
            {
                UserId = Convert.ToInt32(_settingsService.UserId),
                Products = CartItems.Select(s => new ProductInfoToPayment() { pid = s.BookId, qty = s.AddedQuantity }).ToList(),
                BillingAddId = BillingAddress.AddressId,
                ShippingAddId = DeliveryAddress.AddressId,
                CouponCode = CouponCode
            };
            var response = await _orderInfoService.CreateOrder(order);
            IsBusy = false;
            // A null response is the one failure case handled here; any other response is used for
            // its payment URL.
            if (response == null)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "The order could not be placed.", "OK");
                return;
            }
            // The payment page is built with the bank's address, not by the locator.
            await Application.Current.MainPage.Navigation.PushAsync(new PaymentView(response.PaymentUrl));
        }

        public override async Task<bool> InitializeAsync(object navigationData)
        {
            IsBusy = true;
            // Clearing first keeps a repeated initialization from duplicating lines; the same item
            // objects as in App.CartItems are added, so a quantity change on one is seen by the
            // other.
            CartItems.Clear();
            App.CartItems.ForEach(CartItems.Add);
            // Sums sell price times quantity over all lines, with no coupon applied: 4.50 × 2 plus
            // 3.00 × 1 gives 12.00.
            TotalValue = App.CartItems.Sum(s => s.BookSellPrice * s.AddedQuantity);
            // Addresses load after the cart, so the cart and total are already set while the
            // address request is awaited.
            await LoadAddresses();
            IsBusy = false;
            return await base.InitializeAsync(navigationData);
        }
    }
}
