/*
 * Lists the signed-in user's saved addresses of one type, billing or delivery, and lets the user
 * choose a default, delete, edit or add one. InitializeAsync reads the address type from an
 * OrderConfirmationViewModel passed as navigation data and sets the title. LoadAllAddress then
 * fills AllDeliveryAddresses from the profile service. Each command is disabled while IsBusy is
 * true. Choosing a new default updates the server first and then the local list; it then either
 * writes the address onto the order confirmation view model and returns there, or pops the page
 * when no such view model was given.
 */
using NorvoNo.Helpers;
using NorvoNo.JSONResponses.Order;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorvoNo.ViewModels
{
    public class ChangeDeliveryAddressViewModel : ViewModelBase
    {
        readonly INavigationService _navigationService;
        readonly ISettingsService _settingsService;
        private readonly IProfileInfoService _profileInfoService;
        /// <summary>
        /// Set only by InitializeAsync; while it is null, a successful default change pops the page
        /// instead of returning to order confirmation.
        /// </summary>
        public OrderConfirmationViewModel _orderConfirmationViewModel;
        /// <summary>
        /// Read once from settings in the constructor; every service call turns it into an int with
        /// Convert.ToInt32, which throws on non-numeric text.
        /// </summary>
        private readonly string _userId;
        ObservableCollection<UserAddressModel> allDeliveryAddresses;


        public ChangeDeliveryAddressViewModel(
            INavigationService navigationService,
            ISettingsService settingsService,
            IProfileInfoService profileInfoService)
        {
            _navigationService = navigationService;
            _settingsService = settingsService;
            _profileInfoService = profileInfoService;
            _userId = _settingsService.UserId;
            AllDeliveryAddresses = new ObservableCollection<UserAddressModel>();

            AddNewAddres = new Command(async () => await ExecuteAddNewAddres(), () => !IsBusy);
            ChangeDefaultAddress = new Command<int>(async (x) => await ExecuteChangeDefaultAddress(x), (x) => !IsBusy);
            RemoveDeliveryAddress = new Command<int>(async (x) => await ExecuteRemoveDeliveryAddress(x), (x) => !IsBusy);
            // Editing sends the loaded model with its real AddressId to AddNewAdressViewModel;
            // First throws if no loaded address has that id.
            EditDeliveryAddress = new Command<int>(async (x) => await _navigationService.NavigateToAsync<AddNewAdressViewModel>(AllDeliveryAddresses.First(w => w.AddressId == x)), (x) => !IsBusy);
        }

        public ObservableCollection<UserAddressModel> AllDeliveryAddresses
        {
            get => allDeliveryAddresses;
            set
            {
                allDeliveryAddresses = value;
                OnPropertyChanged(nameof(AllDeliveryAddresses));
            }
        }

        AddressType addressTypeToChange;
        public AddressType AddressTypeToChange
        {
            get => addressTypeToChange;
            set
            {
                addressTypeToChange = value;
                OnPropertyChanged(nameof(AddressTypeToChange));
            }
        }
      

        public Command ChangeDefaultAddress { get; }

        public Command AddNewAddres { get; }

        public Command RemoveDeliveryAddress { get; }

        public Command EditDeliveryAddress { get; }

        public override async Task<bool> InitializeAsync(object navigationData)
        {


            // Non-null navigation data must be an OrderConfirmationViewModel, or the cast throws;
            // with none, AddressTypeToChange keeps its current value, which on a fresh instance is
            // the enum's default.
            if (navigationData != null)
            {
                _orderConfirmationViewModel = (OrderConfirmationViewModel)navigationData;
                AddressTypeToChange = _orderConfirmationViewModel.AddressTypeToChange;
            }

            // Any type other than billing gets the delivery title.
            if (AddressTypeToChange == AddressType.billing)
                PageTitle = "Billing Addresses";
            else
                PageTitle = "Delivery Addresses";
            await LoadAllAddress();
            return await base.InitializeAsync(navigationData);
        }


        private async Task LoadAllAddress()
        {

           
            // Fetches all the user's addresses, keeps those whose type matches AddressTypeToChange
            // and puts defaults first: for A, B (default), C the list shows B, A, C, since
            // OrderByDescending ranks true above false and keeps the rest in fetched order.
            List<AddressResponse> allAdresses = await _profileInfoService.GetAllAddresses(Convert.ToInt32(_userId));
            var allDeliv = new List<AddressResponse>();

            var alldeli = allAdresses.Where(w => w.AddressType == AddressTypeToChange).ToList();

            allDeliv = alldeli.OrderByDescending(o => o.IsDefault).ToList();
            if (alldeli != null)
            {

                // Each response is copied into a new UserAddressModel and appended; the collection
                // is not cleared first, so items already in it stay.
                allDeliv.ForEach(f =>
                {
                    AllDeliveryAddresses.Add(new UserAddressModel()
                    {
                        Address1 = f.Address1,
                        Address2 = f.Address2,
                        AddressId = f.AddressId,
                        AddressType = f.AddressType,
                        Country = f.Country,
                        Fullname = f.Fullname,
                        PostalCode = f.PostalCode,
                        MobileNum = f.MobileNum,
                        IsDefault = f.IsDefault,
                        Locality = f.Locality
                    });
                });
            }
        }

      

        private async Task ExecuteChangeDefaultAddress(int addressId)
        {

            // When offline, an alert is shown and the method returns before IsBusy is set, so the
            // flag is left as it was.
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }
            IsBusy = true;



            var selectedAddress = AllDeliveryAddresses.FirstOrDefault(w => w.AddressId == addressId);
            // An unknown id, an address that is already the default, or a null service response
            // all fall through to clearing IsBusy, with no navigation.
            if (selectedAddress != null)
            {
                if (!selectedAddress.IsDefault)
                {

                    var response = await _profileInfoService.ChangeDefaultAddresses(Convert.ToInt32(_userId), selectedAddress.AddressType.ToString(), addressId);
                    if (response != null)
                    {
                        int index = AllDeliveryAddresses.IndexOf(selectedAddress);
                        // Afterwards exactly one listed address is flagged as default: all flags
                        // are cleared, then only the chosen one is set.
                        AllDeliveryAddresses.ForEach(f => f.IsDefault = false);
                        selectedAddress.IsDefault = true;
                        // Writing the same object back into its slot raises a replace notification
                        // on the collection, so a bound list is told that this row changed.
                        AllDeliveryAddresses[index] = selectedAddress;
                        // Order confirmation is handed the chosen address, as its billing or its
                        // delivery address, through the shared view model instance before
                        // navigating back to it.
                        if (_orderConfirmationViewModel != null)
                        {
                            if (selectedAddress.AddressType == AddressType.billing)
                                _orderConfirmationViewModel.BillingAddress = selectedAddress;
                            else
                                _orderConfirmationViewModel.DeliveryAddress = selectedAddress;
                            await _navigationService.NavigateToAsync<OrderConfirmationViewModel>();
                        }
                        else
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }

                    }
                }
            }


            IsBusy = false;
            return;
        }
        /// <summary>
        /// The row is removed only after the delete call returns a non-null result; First throws if
        /// the id is not in the list.
        /// </summary>
        private async Task ExecuteRemoveDeliveryAddress(int addressId)
        {
            if (await _profileInfoService.DeleteAddress(Convert.ToInt32(_userId), addressId) != null)
                AllDeliveryAddresses.Remove(AllDeliveryAddresses.First(w => w.AddressId == addressId));
        }

        private async Task ExecuteAddNewAddres()
        {
            // Adding reuses the edit page with a blank model, which carries AddressId 0 and the
            // type of addresses being listed.
            var userAddress = new UserAddressModel();
            userAddress.AddressType = AddressTypeToChange;
            userAddress.AddressId = 0;
            await _navigationService.NavigateToAsync<AddNewAdressViewModel>(userAddress);
        }
    }
}
