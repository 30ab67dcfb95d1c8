/*
 * Backs the shopping cart screen. On navigation it copies the app-wide App.CartItems list into the
 * bindable ShoppingCartItems collection and sums price times quantity into
 * TotalValueBeforeDiscount. The quantity and remove commands then edit the item, the running total
 * and App.CartItems together. CheckCartCount keeps CartIsEmpty and CartItemCount in step with the
 * collection. Checkout sends users without an access token to sign in; signed-in users go to order
 * confirmation, or to a first-address page when they have no saved address.
 */
using NorvoNo.Helpers;
using NorvoNo.Services.Order;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;
using NorvoNo.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using NorvoNo.JSONResponses.Order;
using System.Linq;

namespace NorvoNo.ViewModels
{
    public class ShoppingCartViewModel : ViewModelBase
    {
        private bool cartIsEmpty;
        private bool infoPanelIsVisible;
        private ObservableCollection<ShoppingCartItemModel> shoppingCartItems;
        private readonly INavigationService _navigationService;
        private readonly IOrderInfoService _orderInfoService;
        private readonly ISettingsService _settingsService;
        private readonly IProfileInfoService _profileInfoService;

        /// <summary>
        /// Running sum of BookSellPrice times AddedQuantity over the cart. Commands adjust it step
        /// by step instead of recomputing it, so any new change to a quantity or an item has to
        /// adjust it too.
        /// </summary>
        private decimal totalValueBeforeDiscount;
        private decimal cartTotalRowHeight;

        public ShoppingCartViewModel(INavigationService navigationService,
            IOrderInfoService orderInfoService, ISettingsService settingsService, IProfileInfoService profileInfoService)
        {
            _navigationService = navigationService;
            _orderInfoService = orderInfoService;
            _settingsService = settingsService;
            _profileInfoService = profileInfoService;

            #region "Binding data properties"

            this.ShoppingCartItems = new ObservableCollection<ShoppingCartItemModel>();

            #endregion

            #region "Commands Binding"

            // Each command receives the BookId of the item it acts on; the remove command has no
            // IsBusy condition.
            IncreaseQuantity = new Command<int>(async (x) => await ExecuteIncreaseQuantity(x), (x) => !IsBusy);
            DecreaseQuantity = new Command<int>(async (x) => await ExecuteDecreaseQuantity(x), (x) => !IsBusy);
            CheckOutCommand = new Command(async () => await ExecuteCheckOutCommand(), () => !IsBusy);
            RemoveFromCartCommand = new Command<int>(async (x) => await ExecuteRemoveFromCartCommand(x));

            #endregion

            #region "Property default values"
            CartTotalRowHeight = Convert.ToDecimal(80);
            #endregion
        }

        #region "Properties"

        public bool CartIsEmpty
        {
            get { return cartIsEmpty; }
            set { cartIsEmpty = value; OnPropertyChanged(nameof(CartIsEmpty)); }
        }
        public bool InfoPanelIsVisible { get => infoPanelIsVisible; set { infoPanelIsVisible = value; OnPropertyChanged(nameof(InfoPanelIsVisible)); } }
        public ObservableCollection<ShoppingCartItemModel> ShoppingCartItems { get => shoppingCartItems; set { shoppingCartItems = value; OnPropertyChanged(nameof(ShoppingCartItems)); } }

        public decimal TotalValueBeforeDiscount { get => totalValueBeforeDiscount; set { totalValueBeforeDiscount = value; OnPropertyChanged(nameof(TotalValueBeforeDiscount)); } }
        public decimal CartTotalRowHeight { get => cartTotalRowHeight; set { cartTotalRowHeight = value; OnPropertyChanged(nameof(CartTotalRowHeight)); } }

        #endregion

        #region "Commands"

        public Command CheckOutCommand { get; }
        public Command RemoveFromCartCommand { get; }
        public Command IncreaseQuantity { get; }
        public Command DecreaseQuantity { get; }

        #endregion

        #region "Initialize Async"

        public override async Task<bool> InitializeAsync(object navigationData)
        {
            IsBusy = true;

            // Items come from the static App.CartItems, not from navigationData, which is only
            // passed on to the base class.
            List<ShoppingCartItemModel> itemsFromNavigation = App.CartItems;

            await LoadShoppingCartItems(itemsFromNavigation);

            IsBusy = false;
            return await base.InitializeAsync(navigationData);
        }

        #endregion

        #region "Methods"

        private async Task LoadShoppingCartItems(List<ShoppingCartItemModel> itemsFromNavigation)
        {
            IsBusy = true;

            // Clear the listing if there are any items
            ShoppingCartItems?.Clear();

            // The collection ends up holding the same item objects as App.CartItems, so a quantity
            // changed through one is seen through the other.
            foreach (ShoppingCartItemModel item in itemsFromNavigation)
            {
                this.ShoppingCartItems.Add(item);

                // Each item adds price times quantity: for example, 12.50 with quantity 2 adds
                // 25.00.
                TotalValueBeforeDiscount += (item.BookSellPrice * Convert.ToDecimal(item.AddedQuantity));
            }

            CheckCartCount();

            IsBusy = false;
        }

        /// <summary>
        /// Called after loading and after every removal so CartIsEmpty and the header's count
        /// follow the item count.
        /// </summary>
        private void CheckCartCount()
        {
            CartItemCount = ShoppingCartItems.Count;
            if (ShoppingCartItems.Count > 0)
            {
                CartIsEmpty = false;
            }
            else
            {
                CartIsEmpty = true;
            }
        }

        #endregion

        #region "Execute Commands"

        private async Task ExecuteCheckOutCommand()
        {
            // A missing or empty token counts as signed out. FromCheckout makes SignInViewModel
            // continue to order confirmation after a successful sign-in.
            if(string.IsNullOrEmpty(_settingsService.AuthAccessToken))
            {
                BookViewNavigationParam nav = new BookViewNavigationParam();
                nav.NavigationType = NavigationTypes.FromCheckout;
                await _navigationService.NavigateToAsync<SignInViewModel>(nav);
            }
            else
            {
                int userId = Convert.ToInt32(_settingsService.UserId);

                List<AddressResponse> addresses = await _profileInfoService.GetAllAddresses(userId);

                // A null list is treated like an empty one, so order confirmation is reached only
                // when at least one address exists.
                if (addresses != null && addresses.Count > 0)
                {
                    await _navigationService.NavigateToAsync<OrderConfirmationViewModel>();
                }
                else
                {
                    await _navigationService.NavigateToAsync<AddFirstAddressViewModel>();
                }
            }
        }

        private async Task ExecuteRemoveFromCartCommand(int productId)
        {
            // On an empty collection no dialog appears and only CheckCartCount runs.
            if (ShoppingCartItems.Count > 0)
            {
                var answer = await Application.Current.MainPage.DisplayAlert("Remove Items", "Do you wan't to remove this product?", "Yes", "No");
                if (answer)
                {
                    // FirstOrDefault returns null when no item has this BookId, as when a second
                    // confirmation for the same item is answered after the first removed it.
                    ShoppingCartItemModel removeBook = ShoppingCartItems.FirstOrDefault(w => w.BookId == productId);
                    if (removeBook == null)
                    {
                        return;
                    }

                    // The whole line is subtracted before the item leaves the collection: for
                    // example, 3 copies at 10.00 lower the total by 30.00.
                    TotalValueBeforeDiscount -= (removeBook.BookSellPrice * Convert.ToDecimal(removeBook.AddedQuantity));

                    ShoppingCartItems.Remove(removeBook);

                    // Removing the item from App.CartItems as well keeps it from coming back when
                    // InitializeAsync reloads the cart from that list.
                    App.CartItems.Remove(removeBook);
                    // An emptied cart takes books from any seller again.
                    if (App.CartItems.Count == 0)
                    {
                        App.SelectedDeliveryAgent = string.Empty;
                    }
                }
            }

            // Runs whether or not anything was removed, so CartIsEmpty is also refreshed after a
            // declined dialog.
            CheckCartCount();
        }

        private async Task ExecuteIncreaseQuantity(int productId)
        {
            if (ShoppingCartItems.Count > 0)
            {
                var currentCartItem = ShoppingCartItems.FirstOrDefault(w => w.BookId == productId);

                if (currentCartItem != null)
                {
                    currentCartItem.AddedQuantity += 1;

                    // One unit price is added because the quantity rose by one: going from 2 to 3
                    // copies at 8.00 adds 8.00.
                    TotalValueBeforeDiscount += currentCartItem.BookSellPrice;

                    int index = ShoppingCartItems.IndexOf(currentCartItem);

                    ShoppingCartItems[index].AddedQuantity = currentCartItem.AddedQuantity;

                    // Writing back by index relies on App.CartItems keeping the same order as the
                    // collection, which loading and the paired removals here preserve.
                    App.CartItems[index] = currentCartItem;
                }
            }
        }

        private async Task ExecuteDecreaseQuantity(int productId)
        {
            if (ShoppingCartItems.Count > 0)
            {
                var currentCartItem = ShoppingCartItems.FirstOrDefault(w => w.BookId == productId);

                if (currentCartItem != null)
                {
                    // Quantity never goes below 1 here. A line with one copy is left unchanged and
                    // has to be removed with the remove command.
                    if(currentCartItem.AddedQuantity > 1 && currentCartItem.AddedQuantity > 0)
                    {
                        currentCartItem.AddedQuantity -= 1;

                        // Only one unit price is subtracted, matching the single copy taken away.
                        TotalValueBeforeDiscount -= currentCartItem.BookSellPrice;

                        int index = ShoppingCartItems.IndexOf(currentCartItem);

                        ShoppingCartItems[index].AddedQuantity = currentCartItem.AddedQuantity;

                        App.CartItems[index] = currentCartItem;
                    }
                }
            }
        }

        #endregion
    }
}
