/*
 * Backs the menu page: LogOut asks for confirmation and, on Yes, calls SaveSettings and restarts
 * navigation through the navigation service's InitializeAsync.
 */
using System;
using System.Threading.Tasks;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    public class MenuPageViewModel : ViewModelBase
    {
        private readonly ISettingsService _settingsService;
        private readonly INavigationService _navigationSerice;

        public Command LogOut { get; }

        public MenuPageViewModel(ISettingsService settingsService,INavigationService navigationSerice)
        {
            _settingsService = settingsService;
            _navigationSerice = navigationSerice;
            LogOut = new Command(async () => await ExecuteLogOut(), () => !IsBusy);
        }

        /// <summary>
        /// A No answer leaves settings and navigation unchanged.
        /// </summary>
        private async Task ExecuteLogOut()
        {
            var action = await Application.Current.MainPage.DisplayAlert("Are you sure you want to log out?", "", "Yes", "No");
           
            if (action)
            {
                SaveSettings();
                await _navigationSerice.InitializeAsync();
            }
        }

        /// <summary>
        /// When connected, IsBusy is set and cleared around converting the stored UserId to an
        /// integer.
        /// </summary>
        public override async Task<bool> InitializeAsync(object navigationData)
        {
            if (!IsNotConnected)
            {
                IsBusy = true;
                int userId = Convert.ToInt32(_settingsService.UserId);
                IsBusy = false;
            }
            return await base.InitializeAsync(navigationData);
        }
    }
}
