/*
 * Walks a user through a three-step password reset tracked in ActiveStep: step 0 sends a PIN for
 * the email or mobile entry, step 1 checks the PIN, and step 2 saves the new password. Each async
 * command alerts and stops when offline, sets IsBusy, runs Validate for the current step and calls
 * the sign-in service. On success it advances ActiveStep or, after the last step, navigates to
 * sign-in. A null response shows a generic retry alert and an unsuccessful one shows the server's
 * message, with the step left unchanged.
 */
using NorvoNo.JSONResponses.Common;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.SignIn;
using NorvoNo.ViewModels.Base;
using NorvoNo.Validations;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    public class ForgotPasswordViewModel : ViewModelBase
    {
        /// <summary>
        /// These are created in the constructor so AddValidations can attach rules to them; an
        /// object assigned later through a property setter carries only the rules it was given.
        /// </summary>
        ValidatableObject<string> emailOrMobile;
        ValidatableObject<string> pinCode;
        ValidatableObject<string> password;
        ValidatableObject<string> confirmPassword;

        readonly INavigationService _navigationService;
        readonly ISignInService _signInService;


        public ForgotPasswordViewModel(
            INavigationService navigationService,
            ISignInService signInService)
        {
            _navigationService = navigationService;
            _signInService = signInService;
            // The flow starts at the email or mobile entry step.
            ActiveStep = 0;

            emailOrMobile = new ValidatableObject<string>();
            pinCode = new ValidatableObject<string>();
            password = new ValidatableObject<string>();
            confirmPassword = new ValidatableObject<string>();


            // The three validate commands run one field's rules when invoked; Command discards the
            // bool they return.
            ValidateUserNameCommand = new Command(() => ExecuteValidateUserNameCommand(), () => !IsBusy);
            ValidatePINCodeCommand = new Command(() => ExecuteValidatePINCodeCommand(), () => !IsBusy);
            ValidatePasswordCommand = new Command(() => ExecuteValidatePasswordCommand(), () => !IsBusy);
            SignInCommand = new Command(async () => await ExecuteSignInCommand(), () => !IsBusy);
            SendPINCommand = new Command(async () => await EcecuteSendPINCommand(), () => !IsBusy);
            ValidatePINCommand = new Command(async () => await ExecuteValidatePINCommand(), () => !IsBusy);
            SavePasswordCommand = new Command(async () => await ExecuteSavePasswordCommand(), () => !IsBusy);


            AddValidations();
        }

        #region BindableProps
        public ValidatableObject<string> EmailOrMobile
        {
            get => emailOrMobile;
            set
            {
                emailOrMobile = value;
                OnPropertyChanged(nameof(EmailOrMobile));
            }
        }
        public ValidatableObject<string> PINCode
        {
            get => pinCode;
            set
            {
                pinCode = value;
                OnPropertyChanged(nameof(PINCode));
            }
        }
        public ValidatableObject<string> Password
        {
            get => password;
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        public ValidatableObject<string> ConfirmPassword
        {
            get => confirmPassword;
            set
            {
                confirmPassword = value;
                OnPropertyChanged(nameof(ConfirmPassword));
            }
        }
        int activeStep;
        public int ActiveStep
        {
            get => activeStep;
            set
            {
                activeStep = value;
                OnPropertyChanged(nameof(ActiveStep));
            }
        }
        #endregion

        #region Command
        public Command ValidateUserNameCommand { get; }
        public Command ValidatePINCodeCommand { get; }
        public Command ValidatePasswordCommand { get; }
        public Command SignInCommand { get; }
        public Command SendPINCommand { get; }
        public Command ValidatePINCommand { get; }
        public Command SavePasswordCommand { get; }
        #endregion

        #region ViewModel Lifcycle Method
        /// <summary>
        /// Adds nothing to the base call, so the page starts from the state the constructor set.
        /// </summary>
        public override async Task<bool> InitializeAsync(object navigationData)
        {
            return await base.InitializeAsync(navigationData);
        }
        #endregion

        /// <summary>
        /// Only the offline check comes before navigating to sign-in, and IsBusy is held just for
        /// that navigation.
        /// </summary>
        private async Task ExecuteSignInCommand()
        {
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }

            IsBusy = true;
            await _navigationService.NavigateToAsync<SignInViewModel>();

            IsBusy = false;
        }

        private async Task EcecuteSendPINCommand()
        {
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }

            IsBusy = true;

            // At step 0 this checks only EmailOrMobile, so its non-empty rule has passed before
            // Trim is called on its value below.
            if (!Validate())
            {
                IsBusy = false;
                return;
            }

            SuccessResponse response = await _signInService.ForgotPasswordValidateRequest(EmailOrMobile.Value.Trim());

            if (response != null)
            {
                if (response.Success)
                {
                    // Moving to step 1 makes Validate check the PIN field next.
                    ActiveStep = 1;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error !", response.Message, "Ok");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error !", "Please try again", "Ok");
            }

            IsBusy = false;
        }

        private async Task ExecuteValidatePINCommand()
        {
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }

            IsBusy = true;

            // At step 1 only the PIN is validated; the email or mobile value reused below was
            // already checked at step 0.
            if (!Validate())
            {
                IsBusy = false;
                return;
            }

            SuccessResponse response = await _signInService.ForgotPasswordPINCodeValidateRequest(EmailOrMobile.Value.Trim(), PINCode.Value.Trim());

            if (response != null)
            {
                if (response.Success)
                {
                    // At step 2 Validate checks the password next.
                    ActiveStep = 2;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error !", response.Message, "Ok");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error !", "Pleasetry again", "Ok");
            }

            IsBusy = false;
        }


        private async Task ExecuteSavePasswordCommand()
        {
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }

            IsBusy = true;

            // Any step from 2 upward validates Password, whose rules also compare it with
            // ConfirmPassword.
            if (!Validate())
            {
                IsBusy = false;
                return;
            }

            // All three values are trimmed before sending, so leading or trailing spaces typed in
            // the password are not part of the new password.
            SuccessResponse response = await _signInService.ResetPasswordRequest(EmailOrMobile.Value.Trim(), PINCode.Value.Trim(), Password.Value.Trim());

            if (response != null)
            {
                if (response.Success)
                {
                    // After a successful reset the user goes to sign-in; IsBusy is cleared only
                    // after that navigation completes.
                    await _navigationService.NavigateToAsync<SignInViewModel>();
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error !", response.Message, "Ok");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error !", "Pleasetry again", "Ok");
            }

            IsBusy = false;
        }

        bool ExecuteValidateUserNameCommand()
        {
            return emailOrMobile.Validate();
        }

        bool ExecuteValidatePINCodeCommand()
        {
            return pinCode.Validate();
        }

        bool ExecuteValidatePasswordCommand()
        {
            return password.Validate();
        }

        /// <summary>
        /// Picks the rules of the field for the current step: 0 checks EmailOrMobile, 1 checks the
        /// PIN, and any other value checks the password.
        /// </summary>
        bool Validate()
        {
            switch (ActiveStep)
            {
                case 0:
                    return ExecuteValidateUserNameCommand();
                case 1:
                    return ExecuteValidatePINCodeCommand();
                default:
                    return ExecuteValidatePasswordCommand();
            }
        }

        /// <summary>
        /// The password must equal the confirm password: both fields validate the password, whose
        /// errors the page shows.
        /// </summary>
        void AddValidations()
        {

            emailOrMobile.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A email is required." });
            // Both rules apply to the one entry, so a value that fails the email rule is rejected
            // at step 0.
            emailOrMobile.Validations.Add(new IsValidEmailRule<string> { ValidationMessage = "A valid email is required." });
            // Locally the PIN only has to be non-empty; the service call at step 1 decides whether
            // it is correct.
            pinCode.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A PIN code is required." });
            password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A password is required." });
            // ValueToMatch is a lambda that reads the confirmPassword field each time it runs, so
            // the comparison uses the confirmation as it stands when validation runs, including a
            // replaced ConfirmPassword object.
            password.Validations.Add(new IsMatchingRule<string> { ValueToMatch = () => confirmPassword.Value, ValidationMessage = "The passwords do not match." });
        }
    }
}
