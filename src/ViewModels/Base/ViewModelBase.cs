/*
 * Base for the view models: change-notifying IsBusy, PageTitle and CartItemCount for pages to
 * bind, a network check, and sign-in state kept through the settings service. NavigationService
 * calls InitializeAsync after the page is shown, passing the navigation parameter.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using NorvoNo.JSONResponses.Auth;
using NorvoNo.Services.Settings;

namespace NorvoNo.ViewModels.Base
{
    public abstract class ViewModelBase : ExtendedBindableObject
    {
        protected readonly ISettingsService SettingsService;

        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        private string pageTitle;
        public string PageTitle
        {
            get => pageTitle;
            set
            {
                pageTitle = value;
                RaisePropertyChanged(() => PageTitle);
            }
        }

        private int cartItemCount;
        public int CartItemCount
        {
            get => cartItemCount;
            set
            {
                cartItemCount = value;
                RaisePropertyChanged(() => CartItemCount);
            }
        }

        /// <summary>
        /// Computed on every read and raises no change notification, so a binding does not refresh
        /// when the network comes or goes.
        /// </summary>
        public bool IsNotConnected => !NetworkInterface.GetIsNetworkAvailable();

        public ViewModelBase()
        {
            // Resolved from the static locator rather than injected, so derived view models need
            // no settings parameter in their constructors.
            SettingsService = ViewModelLocator.Resolve<ISettingsService>();
        }

        /// <summary>
        /// The default does nothing and returns true; derived view models override it to load their
        /// data from the parameter.
        /// </summary>
        public virtual Task<bool> InitializeAsync(object navigationData)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Keeps the signed-in user's token and id.
        /// </summary>
        public void SaveSettings(AuthenticationResponse authResponse)
        {
            // Both values are taken from the response as they are; a null Token removes the stored
            // token instead.
            SettingsService.AuthAccessToken = authResponse.Token;
            SettingsService.UserId = authResponse.UserId;
        }

        /// <summary>
        /// Forgets the signed-in user.
        /// </summary>
        public void SaveSettings()
        {
            // Setting null removes both keys from the stored properties.
            SettingsService.AuthAccessToken = null;
            SettingsService.UserId = null;
        }
    }
}
