/*
 * Backs the profile page. On initialization it fetches the user whose id is stored in settings and
 * copies the result into UserInfoModel, including the default address when one exists.
 * UserHaventDefaultAddress starts true and is cleared only when an address is copied.
 * SubMenuTapped routes a string key to the address or email page. LogOut confirms, saves settings,
 * resets the footer tab to Home and restarts navigation.
 */
using System;
using System.Threading.Tasks;
using NorvoNo.Helpers;
using NorvoNo.JSONResponses.Auth;
using NorvoNo.JSONResponses.ProfileInfo;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    public class MyProfileViewModel : ViewModelBase
    {
        private readonly IProfileInfoService _profileInfoService;
        private readonly ISettingsService _settingsService;
        private readonly INavigationService _navigationSerice;
        private bool userHaventDefaultAddress;


        //Properties
        private UserInfoModel userInfoModel;

        /// <summary>
        /// Starts true in the constructor and only LoadDefaultDetails sets it false.
        /// </summary>
        public bool UserHaventDefaultAddress
        {
            get => userHaventDefaultAddress;
            set
            {
                userHaventDefaultAddress = value;
                OnPropertyChanged(nameof(UserHaventDefaultAddress));
            }
        }

        //Commands
        public Command LogOut { get; }
        public Command SubMenuTapped { get; }

        public UserInfoModel UserInfoModel
        {
            get => userInfoModel;
            set
            {
                userInfoModel = value;
                OnPropertyChanged(nameof(UserInfoModel));
            }
        }

        public MyProfileViewModel(IProfileInfoService profileInfoService, ISettingsService settingsService, INavigationService navigationSerice)
        {
            _profileInfoService = profileInfoService;
            _settingsService = settingsService;
            _navigationSerice = navigationSerice;
            UserHaventDefaultAddress = true;
            SubMenuTapped = new Command<string>(async (x) => await ExecuteSubMenuTapped(x), (x) => !IsBusy);
            LogOut = new Command(async () => await ExecuteLogOut(), () => !IsBusy);
        }
        /// <summary>
        /// If the service returns null the model is left as it was. A user with no default address
        /// keeps UserHaventDefaultAddress.
        /// </summary>
        private async Task LoadDefaultDetails(int userId)
        {
            var userInf = await _profileInfoService.GetUser(userId);
            if (userInf != null)
            {
                // A fresh model replaces the previous one, so any field not copied below starts at
                // its default.
                this.UserInfoModel = new UserInfoModel();
                this.UserInfoModel.UserId = userInf.UserId;
                this.UserInfoModel.UserName = userInf.UserName;
                this.UserInfoModel.UserEmail = userInf.UserEmail;
                this.UserInfoModel.FirstName = userInf.FirstName;
                this.UserInfoModel.LastName = userInf.LastName;
                this.UserInfoModel.PhoneNumber = userInf.PhoneNumber;
                this.UserInfoModel.MobileNumber = userInf.MobileNumber;
                this.UserInfoModel.Gender = userInf.Gender;
                // Returning here leaves Address unset on the new model.
                if (userInf.Address == null)
                    return;

                var userAddress = new UserAddressModel()
                {
                    Fullname = userInf.Address.FullName,
                    Address1 = userInf.Address.Address1,
                    Address2 = userInf.Address.Address2,
                    PostalCode = userInf.Address.PostalCode,
                    Locality = userInf.Address.Locality,
                    Country = userInf.Address.Country
                };

                this.UserInfoModel.Address = userAddress;
                UserHaventDefaultAddress = false;
            }
        }
        private async Task ExecuteLogOut()
        {
            var action = await Application.Current.MainPage.DisplayAlert("Are you sure you want to log out?", "", "Yes", "No");

            if (action)
            {
                SaveSettings();
                // Set before navigation restarts, so it begins with Home as the active footer tab.
                App.ActiveFooterTab = ActiveTab.Home;
                await _navigationSerice.InitializeAsync();
            }
        }

        /// <summary>
        /// Keys match case-sensitively; "past" and any unknown key do nothing.
        /// </summary>
        private async Task ExecuteSubMenuTapped(string param)
        {
            switch (param)
            {
                case "myaddress":
                    await _navigationSerice.NavigateToAsync<ChangeDeliveryAddressViewModel>();
                    break;
                case "email":
                    await _navigationSerice.NavigateToAsync<SendEmailViewModel> ();
                        break;
                case "past":

                    break;
            }
        }

        /// <summary>
        /// Does nothing when IsNotConnected is true; otherwise IsBusy stays set for the whole
        /// profile load.
        /// </summary>
        public override async Task<bool> InitializeAsync(object navigationData)
        {
            if (!IsNotConnected)
            {
                IsBusy = true;
                int userId = Convert.ToInt32(_settingsService.UserId);
                await LoadDefaultDetails(userId);
                IsBusy = false;
            }
            return await base.InitializeAsync(navigationData);
        }
    }
}
