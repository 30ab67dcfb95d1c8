/*
 * Loads the signed-in user's notifications into a bindable collection when the page initializes.
 * InitializeAsync skips the service call while offline. Otherwise it turns the user id from
 * settings into an int for the request and appends whatever comes back. The base initialization
 * runs in either case.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using NorvoNo.JSONResponses.ProfileInfo;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// View model for the signed-in user's notifications.
    /// </summary>
    public class NotificationViewModel : ViewModelBase
    {
        private readonly IProfileInfoService _profileInfoService;
        private readonly ISettingsService _settingsService;

        public NotificationViewModel(IProfileInfoService profileInfoService, ISettingsService settingsService)
        {
            _profileInfoService = profileInfoService;
            _settingsService = settingsService;
            // Created here so the view can bind to it before InitializeAsync fills it.
            NotificationItems = new ObservableCollection<NotificationResponse>();
        }

        private ObservableCollection<NotificationResponse> notificationItems;
        public ObservableCollection<NotificationResponse> NotificationItems
        {
            get => notificationItems;
            set
            {
                notificationItems = value;
                OnPropertyChanged(nameof(NotificationItems));
            }
        }

        public override async Task<bool> InitializeAsync(object navigationData)
        {
            if (!IsNotConnected)
            {
                IsBusy = true;
                var notifications = await _profileInfoService.GetNotifications(Convert.ToInt32(_settingsService.UserId));
                // A null result from the service adds nothing; items are appended to the existing
                // collection rather than replacing it.
                notifications?.ForEach(NotificationItems.Add);
                IsBusy = false;
            }
            return await base.InitializeAsync(navigationData);
        }
    }
}
