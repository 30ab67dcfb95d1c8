/*
 * Drives the sign-in screen with two validatable fields, username and password, each of which must
 * be non-empty before SignInRequest is sent with trimmed values. A returned token is stored
 * through SaveSettings. The navigation type received in InitializeAsync then picks the page to
 * open, such as order confirmation after a checkout or the review page with the selected product;
 * with no type the main page opens. The sign-up and forgot-password commands only check
 * connectivity and navigate.
 */
using NorvoNo.Services.Navigation;
using NorvoNo.Services.SignIn;
using NorvoNo.Validations;
using NorvoNo.ViewModels.Base;
using NorvoNo.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorvoNo.Helpers;

namespace NorvoNo.ViewModels
{
    public class SignInViewModel : ViewModelBase
    {
        private readonly ISignInService _signInService;
        private readonly INavigationService _navigationService;

        public SignInViewModel(INavigationService navigationService, ISignInService signInService)
        {
            _navigationService = navigationService;
            _signInService = signInService;

            #region "Binding data properties"

            // The fields are created before AddValidations runs, since it adds rules to their
            // Validations lists.
            this.emailOrMobile = new ValidatableObject<string>();
            this.password = new ValidatableObject<string>();

            #endregion

            #region "Commands Binding"

            // The sign-in, sign-up and forgot-password commands check IsNotConnected first; the
            // two validate commands let the view check a single field.
            SignInCommand = new Command(async () => await ExecuteSignInCommand(), () => !IsBusy);
            SignUpCommand = new Command(async () => await ExecuteSignUpCommand(), () => !IsBusy);
            ForgotPaswordCommand = new Command(async () => await ExecuteForgotPaswordCommand(), () => !IsBusy);

            ValidateUserNameCommand = new Command(() => ExecuteValidateUserNameCommand(), () => !IsBusy);
            ValidatePasswordCommand = new Command(() => ExecuteValidatePasswordCommand(), () => !IsBusy);
            BackToHomeCommand = new Command(() => ExecuteBackToHomeCommand(), () => !IsBusy);


            #endregion

            #region "Validation rules"

            AddValidations();
            #endregion

        }

        #region "Properties"

        private ValidatableObject<string> emailOrMobile;
        public ValidatableObject<string> EmailOrMobile { get => emailOrMobile; set { emailOrMobile = value; OnPropertyChanged(nameof(EmailOrMobile)); } }
        private ValidatableObject<string> password;
        public ValidatableObject<string> Password { get => password; set { password = value; OnPropertyChanged(nameof(Password)); } }

        /// <summary>
        /// Set from navigationData. It stays null when the page is opened without a parameter, and
        /// the sign-in switch sends that case to the main page.
        /// </summary>
        private BookViewNavigationParam bookViewNavigationParam;

        #endregion

        #region "Commands"

        public Command SignInCommand { get; }
        public Command SignUpCommand { get; }
        public Command ForgotPaswordCommand { get; }
        public Command ValidateUserNameCommand { get; }
        public Command ValidatePasswordCommand { get; }
        public Command BackToHomeCommand { get; }

        #endregion

        #region "Initialize Async"
        public override async Task<bool> InitializeAsync(object navigationData)
        {
            try
            {
                // A parameter of another type makes the cast throw; the empty catch then leaves
                // bookViewNavigationParam unchanged.
                if (navigationData != null)
                {
                    bookViewNavigationParam = (BookViewNavigationParam)navigationData;
                }
            }
            catch (Exception)
            {
            }
            return await base.InitializeAsync(navigationData);
        }
        #endregion

        private async Task ExecuteSignInCommand()
        {
            try
            {
                if (IsNotConnected)
                {
                    await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                    return;
                }

                // IsBusy is set before validation; each return below, and the finally block, set
                // it back to false.
                IsBusy = true;
                bool isValid = Validate();

                if (isValid)
                {
                    // Both values are trimmed before sending, so surrounding spaces typed into
                    // either field are dropped.
                    var authenticationData = await _signInService.SignInRequest(EmailOrMobile.Value.Trim(), Password.Value.Trim());

                    if (authenticationData != null)
                    {
                        // A null response and a response with an empty token both fall through to
                        // the incorrect-credentials alert below.
                        if (!string.IsNullOrEmpty(authenticationData.Token))
                        {
                            SaveSettings(authenticationData);
                            // A null parameter or an unlisted type lands in the default case and
                            // opens the main page; FromReview hands SelectedProduct on to
                            // AddReviewsViewModel.
                            switch (bookViewNavigationParam?.NavigationType)
                            {
                                case NavigationTypes.FromReview:
                                    await _navigationService.NavigateToAsync<AddReviewsViewModel>(bookViewNavigationParam.SelectedProduct);
                                    break;
                                case NavigationTypes.FromCheckout:
                                    await _navigationService.NavigateToAsync<OrderConfirmationViewModel>();
                                    break;
                                case NavigationTypes.FromFooterNotification:
                                    await _navigationService.NavigateToAsync<NotificationViewModel>();
                                    break;
                                case NavigationTypes.FromFooterBookShelf:
                                    await _navigationService.NavigateToAsync<BookShelfViewModel>();
                                    break;
                                case NavigationTypes.FromFooterProfile:
                                    await _navigationService.NavigateToAsync<MyProfileViewModel>();
                                    break;
                                default:
                                    await _navigationService.NavigateToAsync<MainPageViewModel>();
                                    break;
                            }
                            IsBusy = false;
                            return;
                        }
                    }
                }
                else
                {
                    // A failed validation returns without an alert; the reasons stay in the
                    // fields' validation state.
                    IsBusy = false;
                    return;
                }

                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("Error", "User name or password is incorrect.", "OK");
                return;
            }
            catch (Exception)
            {
                // The user is told of the failure, and finally still clears IsBusy.
                await Application.Current.MainPage.DisplayAlert("Error", "Please contact administrator", "OK");
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Only connectivity is checked before opening sign-up, and no navigation parameter is
        /// passed on.
        /// </summary>
        private async Task ExecuteSignUpCommand()
        {
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }

            IsBusy = true;
            await _navigationService.NavigateToAsync<SignUpViewModel>();
            IsBusy = false;
        }

        private async Task ExecuteForgotPaswordCommand()
        {
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }
            IsBusy = true;
            await _navigationService.NavigateToAsync<ForgotPasswordViewModel>();
            IsBusy = false;
        }

        #region "Validation Methods"

        /// <summary>
        /// These return the field's result to Validate; when run through the validate commands, the
        /// result is discarded.
        /// </summary>
        private bool ExecuteValidateUserNameCommand()
        {
            return emailOrMobile.Validate();
        }

        private bool ExecuteValidatePasswordCommand()
        {
            return password.Validate();
        }

        private void ExecuteBackToHomeCommand()
        {
            try
            {
                IsBusy = true;
                _navigationService.NavigateToAsync<MainPageViewModel>();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
                
        }

        /// <summary>
        /// Both fields only need to be non-empty. Unlike sign-up, no email format rule is applied,
        /// so any non-empty text passes as the username.
        /// </summary>
        private void AddValidations()
        {
            emailOrMobile.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A username is required." });
            password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A password is required." });

        }

        private bool Validate()
        {
            // Both checks are called before combining, so a failed username still refreshes the
            // password field's validation state instead of skipping it.
            bool isValidUser = ExecuteValidateUserNameCommand();
            bool isValidPassword = ExecuteValidatePasswordCommand();

            return isValidUser && isValidPassword;
        }
        #endregion
    }
}
