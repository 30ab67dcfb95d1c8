/*
 * Backs a form for entering a user's first address: four required fields are checked through
 * validatable wrappers, and a save command sends the address to the profile service. The save path
 * checks connectivity, runs all four validations, then builds one address model from the form and
 * the stored user id. That model is posted once as a billing address and once as a shipping
 * address, both marked default. On success the form is cleared and the app moves to order
 * confirmation. IsBusy is held during the saves, and every command's can-execute test reads it.
 */
using NorvoNo.Helpers;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.Validations;
using NorvoNo.ViewModels.Base;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    public class AddFirstAddressViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly ISettingsService _settingsService;
        private readonly IProfileInfoService _profileInfoService;

        /// <summary>
        /// The four required inputs are wrapped so each carries its own rules and validity; postal
        /// code and the two flags are plain values with no rules.
        /// </summary>
        ValidatableObject<string> fullName;
        ValidatableObject<string> mobileNumber;
        ValidatableObject<string> addressLine1;
        ValidatableObject<string> city;

        string postalCode;
        bool isbillingAddress;
        bool isdeliveryAddress;

        /// <summary>
        /// The wrappers must exist before AddValidations attaches rules to them, which is why that
        /// call comes last.
        /// </summary>
        public AddFirstAddressViewModel(
            INavigationService navigationService,
            ISettingsService settingsService,
            IProfileInfoService profileInfoService)
        {
            _navigationService = navigationService;
            _profileInfoService = profileInfoService;
            _settingsService = settingsService;
            fullName = new ValidatableObject<string>();
            mobileNumber = new ValidatableObject<string>();
            addressLine1 = new ValidatableObject<string>();
            city = new ValidatableObject<string>();
            IsDeliveryAddress = false;
            IsBillingAddress = false;

            ValidateFullNameCommand = new Command(() => ExecuteValidateFullNameCommand(), () => { return !IsBusy; });
            ValidateMobileNumberCommand = new Command(() => ExecuteValidateMobileNumberCommand(), () => { return !IsBusy; });
            ValidateAddressCommand = new Command(() => ExecuteValidateAddressCommand(), () => { return !IsBusy; });
            ValidateCityCommand = new Command(() => ExecuteValidateCityCommand(), () => { return !IsBusy; });
            // The async lambda means Execute returns at the first await, before the save has
            // finished.
            SaveNewAddres = new Command(async () => await ExecuteSaveNewAddres(), () => { return !IsBusy; });
            AddValidations();
        }
        
        /// <summary>
        /// Setting a new wrapper raises a change for the property, but rules were added only to the
        /// wrappers made in the constructor, so a wrapper assigned here carries no rules.
        /// </summary>
        public ValidatableObject<string> FullName
        {
            get { return fullName; }
            set
            {
                fullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }

        public ValidatableObject<string> MobileNumber
        {
            get { return mobileNumber; }
            set
            {
                mobileNumber = value;
                OnPropertyChanged(nameof(MobileNumber));
            }
        }

        public ValidatableObject<string> AddressLine1
        {
            get { return addressLine1; }
            set
            {
                addressLine1 = value;
                OnPropertyChanged(nameof(AddressLine1));
            }
        }

        public ValidatableObject<string> City
        {
            get { return city; }
            set
            {
                city = value;
                OnPropertyChanged(nameof(City));
            }
        }
        
        /// <summary>
        /// PostalCode has no rule, so it may be null or empty when the address is saved.
        /// </summary>
        public string PostalCode
        {
            get { return postalCode; }
            set
            {
                postalCode = value;
                OnPropertyChanged(nameof(PostalCode));
            }
        }

        /// <summary>
        /// Both flags start false in the constructor; the save path sets both to true before it
        /// reads them.
        /// </summary>
        public bool IsBillingAddress
        {
            get { return isbillingAddress; }
            set
            {
                isbillingAddress = value;
                OnPropertyChanged(nameof(IsBillingAddress));
            }
        }

        public bool IsDeliveryAddress
        {
            get { return isdeliveryAddress; }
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
        /// Each of these returns the wrapper's Validate result, so the save path can combine all
        /// four into one pass or fail.
        /// </summary>
        bool ExecuteValidateFullNameCommand()
        {
            return fullName.Validate();
        }
        bool ExecuteValidateMobileNumberCommand()
        {
            return mobileNumber.Validate();
        }
        bool ExecuteValidateAddressCommand()
        {
            return addressLine1.Validate();
        }
        bool ExecuteValidateCityCommand()
        {
            return city.Validate();
        }
        private async Task ExecuteSaveNewAddres()
        {
            // The connectivity check and the field checks run before any state changes, so an
            // offline or incomplete attempt leaves the flags, IsBusy and the form untouched.
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }
            // & runs every check, so each required field shows its message; nothing is saved
            // unless all pass.
            if (!(ExecuteValidateFullNameCommand() & ExecuteValidateMobileNumberCommand() & ExecuteValidateAddressCommand() & ExecuteValidateCityCommand()))
                return;
            // With both flags set, the branches below post the address twice: first as billing,
            // then as shipping.
            IsBillingAddress = true;
            IsDeliveryAddress = true;
            if (!IsBillingAddress && !IsDeliveryAddress)
            {
                await Application.Current.MainPage.DisplayAlert("Please select address type(Delivery/Billing)","", "OK");
                return;
            }
            // IsBusy is raised only once validation has passed, and it is lowered on each failed
            // save and after navigation.
            IsBusy = true;
            var userAddress = new UserAddressModel();
            // The user id comes from stored settings, not from the form.
            userAddress.UserId = _settingsService.UserId;
            userAddress.Fullname = FullName.Value;
            userAddress.MobileNum = MobileNumber.Value;
            userAddress.Address1 = AddressLine1.Value;
            userAddress.Locality = City.Value;
            userAddress.PostalCode = PostalCode;
            userAddress.Country = "SL";
            if (IsBillingAddress)
            {
                userAddress.AddressType = AddressType.billing;
                userAddress.IsDefault = true;
                // A null result counts as a failed save: the error alert shows and the method
                // returns before the shipping save is attempted, leaving the form filled for a
                // retry.
                var isSaved = await _profileInfoService.CreateNewAddress(userAddress);
                if(isSaved == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error","Please try again", "OK");
                    IsBusy = false;
                    return;
                }

            }
            if (IsDeliveryAddress)
            {
                // The same model object is reused with only AddressType changed, so if this second
                // call returns null, the billing call has already returned a result.
                userAddress.AddressType = AddressType.shipping;
                userAddress.IsDefault = true;
                var isSaved = await _profileInfoService.CreateNewAddress(userAddress);
                if (isSaved == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Please try again", "OK");
                    IsBusy = false;
                    return;
                }
            }
            await Application.Current.MainPage.DisplayAlert("Record successfully added", "", "OK");
            // Fields are cleared after the success alert is dismissed and before navigating; the
            // two flags stay true.
            ClearFields();
            await _navigationService.NavigateToAsync<OrderConfirmationViewModel>();
            IsBusy = false;
        }

        /// <summary>
        /// Resets each wrapper's Value instead of replacing the wrappers, so their rules stay
        /// attached.
        /// </summary>
        void ClearFields()
        {
            FullName.Value = string.Empty;
            MobileNumber.Value = string.Empty;
            AddressLine1.Value = string.Empty;
            City.Value = string.Empty;
            PostalCode = string.Empty;
        }

        /// <summary>
        /// Attaches one not-null-or-empty rule to each required field, with a message naming that
        /// field.
        /// </summary>
        void AddValidations()
        {
            fullName.Validations.Add(new IsNotNullOrEmptyRule<string>() { ValidationMessage = "Contact name is required." });
            mobileNumber.Validations.Add(new IsNotNullOrEmptyRule<string>() { ValidationMessage = "Mobile number is required." });
            addressLine1.Validations.Add(new IsNotNullOrEmptyRule<string>() { ValidationMessage = "Address is required." });
            city.Validations.Add(new IsNotNullOrEmptyRule<string>() { ValidationMessage = "City is required." });
        }

        /// <summary>
        /// Does no loading of its own and returns whatever the base initialization returns.
        /// </summary>
        public override async Task<bool> InitializeAsync(object navigationData)
        {
            IsBusy = true;

            IsBusy = false;

            return await base.InitializeAsync(navigationData);
        }
    }
}
