/*
 * Drives a form that creates or edits a user's billing or delivery address. The constructor wraps
 * the four required fields in ValidatableObject instances and gives each a not-empty rule. It also
 * builds commands whose can-execute test reads IsBusy. InitializeAsync must run first with a
 * UserAddressModel: it copies that address into the form, keeps its id and default flag, and picks
 * the page title and address type from it. ExecuteSaveNewAddres then validates the form and builds
 * a fresh UserAddressModel from it. It sends that model to the profile service once per ticked
 * address type and then moves on to order confirmation.
 */
using System;
using System.Threading.Tasks;
using NorvoNo.Helpers;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.Validations;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    public class AddNewAdressViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly ISettingsService _settingsService;
        private readonly IProfileInfoService _profileInfoService;
        /// <summary>
        /// Stays 0 until InitializeAsync copies an id in, and is sent unchanged with every save.
        /// </summary>
        private int _addressId;
        /// <summary>
        /// True before InitializeAsync runs; InitializeAsync replaces it, and each save copies it
        /// into every address it sends.
        /// </summary>
        private bool _isDefault = true;
        private ValidatableObject<string> fullName;
        private ValidatableObject<string> mobileNumber;
        private ValidatableObject<string> addressLine1;
        private ValidatableObject<string> city;
        /// <summary>
        /// Unlike the four fields above, the postal code has no validation rule, so a save may send
        /// it empty or null.
        /// </summary>
        private string postalCode;
        private bool isbillingAddress;
        private bool isdeliveryAddress;
        private const string Billing_Page_Title = "Add New Billing Address";
        private const string Delivery_Page_Title = "Add New Delivery Address";

        public AddNewAdressViewModel(INavigationService navigationService,ISettingsService settingsService,IProfileInfoService profileInfoService)
        {
            _navigationService = navigationService;
            _profileInfoService = profileInfoService;
            _settingsService = settingsService;
            fullName = new ValidatableObject<string>();
            mobileNumber = new ValidatableObject<string>();
            addressLine1 = new ValidatableObject<string>();
            city = new ValidatableObject<string>();

            // Both types start unticked. InitializeAsync only ever sets one of them to true, and a
            // save with neither ticked stops at a prompt.
            IsDeliveryAddress = false;
            IsBillingAddress = false;

            ValidateFullNameCommand = new Command(() => ExecuteValidateFullNameCommand(),()=> { return !IsBusy; });
            ValidateMobileNumberCommand = new Command(() => ExecuteValidateMobileNumberCommand(),()=> { return !IsBusy; });
            ValidateAddressCommand = new Command(() => ExecuteValidateAddressCommand(),()=> { return !IsBusy; });
            ValidateCityCommand = new Command(() => ExecuteValidateCityCommand(),()=> { return !IsBusy; });
            SaveNewAddres = new Command(async () => await ExecuteSaveNewAddres(), () => { return !IsBusy; });
            // Must follow the field creation above, because it adds rules to those same instances.
            AddValidations();
        }

        /// <summary>
        /// Like the other bound properties here, the setter raises change notification on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public ValidatableObject<string> FullName
        {
            get => fullName;
            set
            {
                fullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }
        public ValidatableObject<string> MobileNumber
        {
            get => mobileNumber;
            set
            {
                mobileNumber = value;
                OnPropertyChanged(nameof(MobileNumber));
            }
        }
        public ValidatableObject<string> AddressLine1
        {
            get => addressLine1;
            set
            {
                addressLine1 = value;
                OnPropertyChanged(nameof(AddressLine1));
            }
        }
        public ValidatableObject<string> City
        {
            get => city;
            set
            {
                city = value;
                OnPropertyChanged(nameof(City));
            }
        }

        public string PostalCode
        {
            get => postalCode;
            set
            {
                postalCode = value;
                OnPropertyChanged(nameof(PostalCode));
            }
        }

        public bool IsBillingAddress
        {
            get => isbillingAddress;
            set
            {
                isbillingAddress = value;
                OnPropertyChanged(nameof(IsBillingAddress));
            }
        }

        public bool IsDeliveryAddress
        {
            get => isdeliveryAddress;
            set
            {
                isdeliveryAddress = value;
                OnPropertyChanged(nameof(IsDeliveryAddress));
            }
        }

        public Command SaveNewAddres { get; }
        public Command ValidateFullNameCommand { get; }
        public Command ValidateMobileNumberCommand { get; }
        public Command ValidateAddressCommand { get; }
        public Command ValidateCityCommand { get; }

        /// <summary>
        /// Each wrapper returns the field's validation result so the save path can combine them;
        /// the bound commands call the same methods and discard the result.
        /// </summary>
        private bool ExecuteValidateFullNameCommand() => fullName.Validate();
        private bool ExecuteValidateMobileNumberCommand() => mobileNumber.Validate();
        private bool ExecuteValidateAddressCommand() => addressLine1.Validate();
        private bool ExecuteValidateCityCommand() => city.Validate();


        /// <summary>
        /// Order matters: connectivity is checked, then the required fields, then address type, and
        /// only then is IsBusy raised, so the early returns leave IsBusy untouched.
        /// </summary>
        private async Task ExecuteSaveNewAddres()
        {
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }

            // & runs every check, so each required field shows its message; nothing is saved
            // unless all pass.
            if (!(ExecuteValidateFullNameCommand() & ExecuteValidateMobileNumberCommand() & ExecuteValidateAddressCommand() & ExecuteValidateCityCommand()))
                return;

            if (!IsBillingAddress && !IsDeliveryAddress)
            {
                await Application.Current.MainPage.DisplayAlert("Please select address type(Delivery/Billing)", "", "OK");
                return;
            }

            IsBusy = true;

            // A new object is built on every save; AddressId is whatever InitializeAsync kept.
            UserAddressModel userAddress = new UserAddressModel();
            userAddress.AddressId = _addressId;
            userAddress.UserId = _settingsService.UserId;
            userAddress.Fullname = FullName.Value; 
            userAddress.MobileNum = MobileNumber.Value;
            userAddress.Address1 = AddressLine1.Value;
            userAddress.Locality = City.Value;
            userAddress.PostalCode = PostalCode;
            // The country is always sent as the fixed code "SL", whatever else the form holds.
            userAddress.Country = "SL";
            // When both types are ticked, the same object is sent twice, first as billing and
            // then, with only AddressType changed, as shipping; both sends carry the same default
            // flag.
            if (IsBillingAddress)
            {
                userAddress.AddressType = AddressType.billing;
                userAddress.IsDefault = _isDefault;
                // A null reply counts as failure. IsBusy is cleared here because this return skips
                // the clearing at the end.
                if (await _profileInfoService.CreateNewAddress(userAddress) == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Please try again", "OK");
                    IsBusy = false;
                    return;
                }
            }
            if (IsDeliveryAddress)
            {
                userAddress.AddressType = AddressType.shipping;
                userAddress.IsDefault = _isDefault;
                // If this second send fails after a billing send succeeded, the billing address
                // has already been created and the method still returns here with the error alert.
                if (await _profileInfoService.CreateNewAddress(userAddress) == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Please try again", "OK");
                    IsBusy = false;
                    return;
                }
            }

            await Application.Current.MainPage.DisplayAlert("Record successfully added", "", "OK");

            // Only the text fields are emptied; the address-type flags, _addressId and _isDefault
            // keep their values.
            ClearFields();
            // IsBusy is cleared only after the navigation has been awaited.
            await _navigationService.NavigateToAsync<OrderConfirmationViewModel>();
            IsBusy = false;
        }

        private void ClearFields()
        {
            FullName.Value = string.Empty;
            MobileNumber.Value = string.Empty;
            AddressLine1.Value = string.Empty;
            City.Value = string.Empty;
            PostalCode = string.Empty;
        }

        private void AddValidations()
        {
            fullName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Contact name is required." });
            mobileNumber.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Mobile number is required." });
            addressLine1.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Address is required." });
            city.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "City is required." });
        }

        /// <summary>
        /// Expects navigationData to be a UserAddressModel; one with AddressId 0 is treated as a
        /// new address.
        /// </summary>
        public override async Task<bool> InitializeAsync(object navigationData)
        {
            try
            {
                IsBusy = true;
                // A null or non-UserAddressModel value throws here or at the first member access.
                // The empty catch swallows it and leaves the form as it was, and finally still
                // clears IsBusy.
                UserAddressModel userAddressModel = (UserAddressModel)navigationData;
                // A non-zero AddressId is an existing address to edit: the form starts with it, and
                // it stays default or not as it was; a new address becomes the default.
                _addressId = userAddressModel.AddressId;
                _isDefault = _addressId == 0 || userAddressModel.IsDefault;
                FullName.Value = userAddressModel.Fullname;
                MobileNumber.Value = userAddressModel.MobileNum;
                AddressLine1.Value = userAddressModel.Address1;
                City.Value = userAddressModel.Locality;
                PostalCode = userAddressModel.PostalCode;
                // Any other AddressType leaves both flags and the page title as they were, so the
                // user must tick a type before saving.
                switch (userAddressModel.AddressType)
                {
                    case AddressType.billing:
                        IsBillingAddress = true;
                        PageTitle = Billing_Page_Title;
                        break;
                    case AddressType.shipping:
                        IsDeliveryAddress = true;
                        PageTitle = Delivery_Page_Title;
                        break;
                }
            }
            catch (Exception)
            {

            }
            finally {
                IsBusy = false;
            }
            return await base.InitializeAsync(navigationData);
        }
    }
}
