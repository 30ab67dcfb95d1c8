/*
 * Backs the registration screen with eight validatable fields, each with its own validate command
 * for per-field checks. The sign-up command validates only username, email, password and confirm
 * password. It then sends username, email and password, trimmed, with four empty strings for the
 * remaining request parameters. A response with a token is stored through SaveSettings and leads
 * to the main page; otherwise error texts from the response, or a generic failure message, are
 * shown. Rules for all fields are attached once, in the constructor, by AddValidations.
 */
using NorvoNo.Services.Navigation;
using NorvoNo.Services.SignUp;
using NorvoNo.Validations;
using NorvoNo.ViewModels.Base;
using NorvoNo.Views;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    public class SignUpViewModel : ViewModelBase
    {
        #region "Constructor"
        private readonly ISignUpService _signUpService;
        private readonly INavigationService _navigationService;

        public SignUpViewModel(INavigationService navigationService, ISignUpService signUpService)
        {
            _signUpService = signUpService;
            _navigationService = navigationService;

            // All eight fields must exist before AddValidations runs, since it adds rules to each
            // of them.
            this.emailOrMobile = new ValidatableObject<string>();
            this.userName = new ValidatableObject<string>();
            this.firstName = new ValidatableObject<string>();
            this.lastName = new ValidatableObject<string>();
            this.phoneNumber = new ValidatableObject<string>();
            this.gender = new ValidatableObject<string>();
            this.password = new ValidatableObject<string>();
            this.confirmPassword = new ValidatableObject<string>();

            #region "Commands Binding"

            // SignInCommand only navigates back to sign-in and passes no parameter, which
            // SignInViewModel routes to the main page after a successful sign-in.
            SignInCommand = new Command(async () => await ExecuteSignInCommand(), () => !IsBusy);
            SignUpCommand = new Command(async () => await ExecuteSignUpCommand(), () => !IsBusy);

            ValidateEmailCommand = new Command(() => ExecuteValidateEmailCommand(), () => !IsBusy);
            ValidateUserNameCommand = new Command(() => ExecuteValidateUserNameCommand(), () => !IsBusy);
            ValidateFirstNameCommand = new Command(() => ExecuteValidateFirstNameCommand(), () => !IsBusy);
            ValidateLastNameCommand = new Command(() => ExecuteValidateLastNameCommand(), () => !IsBusy);
            ValidatePhoneNumberCommand = new Command(() => ExecuteValidatePhoneNumberCommand(), () => !IsBusy);
            ValidateGenderCommand = new Command(() => ExecuteValidateGenderCommand(), () => !IsBusy);
            ValidatePasswordCommand = new Command(() => ExecuteValidatePasswordCommand(), () => !IsBusy);
            ValidateReEnterPasswordCommand = new Command(() => ExecuteValidateReEnterPasswordCommand(), () => !IsBusy);

            #endregion

            #region "Validation rules"

            AddValidations();
            #endregion
        }
        #endregion

        #region "Properties"

        private ValidatableObject<string> emailOrMobile;
        public ValidatableObject<string> EmailOrMobile { get => emailOrMobile; set { emailOrMobile = value; OnPropertyChanged(nameof(EmailOrMobile)); } }
        private ValidatableObject<string> userName;
        public ValidatableObject<string> UserName { get => userName; set { userName = value; OnPropertyChanged(nameof(UserName)); } }
        private ValidatableObject<string> firstName;
        public ValidatableObject<string> FirstName { get => firstName; set { firstName = value; OnPropertyChanged(nameof(FirstName)); } }
        private ValidatableObject<string> lastName;
        public ValidatableObject<string> LastName { get => lastName; set { lastName = value; OnPropertyChanged(nameof(LastName)); } }
        private ValidatableObject<string> phoneNumber;
        public ValidatableObject<string> PhoneNumber { get => phoneNumber; set { phoneNumber = value; OnPropertyChanged(nameof(PhoneNumber)); } }
        private ValidatableObject<string> gender;
        public ValidatableObject<string> Gender { get => gender; set { gender = value; OnPropertyChanged(nameof(Gender)); } }
        private ValidatableObject<string> password;
        public ValidatableObject<string> Password { get => password; set { password = value; OnPropertyChanged(nameof(Password)); } }
        private ValidatableObject<string> confirmPassword;
        public ValidatableObject<string> ConfirmPassword { get => confirmPassword; set { confirmPassword = value; OnPropertyChanged(nameof(ConfirmPassword)); } }

        #endregion

        #region "Commands"

        public Command SignInCommand { get; }
        public Command SignUpCommand { get; }
        public Command ValidateEmailCommand { get; }
        public Command ValidateUserNameCommand { get; }
        public Command ValidateFirstNameCommand { get; }
        public Command ValidateLastNameCommand { get; }
        public Command ValidatePhoneNumberCommand { get; }
        public Command ValidateGenderCommand { get; }
        public Command ValidatePasswordCommand { get; }
        public Command ValidateReEnterPasswordCommand { get; }

        #endregion

        public override async Task<bool> InitializeAsync(object navigationData)
        {
            return await base.InitializeAsync(navigationData);
        }

        #region "Execute Commands"

        private async Task ExecuteSignInCommand()
        {
            IsBusy = true;
            await _navigationService.NavigateToAsync<SignInViewModel>();
            IsBusy = false;
        }

        private async Task ExecuteSignUpCommand()
        {
            try
            {
                if (IsNotConnected)
                {
                    await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                    return;
                }
                // IsBusy is set only after the connectivity check; the offline return still passes
                // through finally, which sets it false.
                IsBusy = true;
                // First name, last name, gender and phone number have rules but are not part of
                // this check, so they do not block submission.
                bool isValid = Validate();

                if (isValid)
                {
                    // Only username, email and password come from the form; the other four
                    // arguments are empty strings.
                    var authenticationData = await _signUpService.SignUpRequest(UserName.Value.Trim(), EmailOrMobile.Value.Trim(), Password.Value.Trim(), "", "", "", "");

                    if (authenticationData != null)
                    {
                        // A response without a token counts as a failure, and its Error details
                        // are shown instead.
                        if (!string.IsNullOrEmpty(authenticationData.Token))
                        {
                            SaveSettings(authenticationData);
                            // The returned data is stored through SaveSettings, the same call
                            // SignInViewModel makes, before the main page opens.
                            await _navigationService.NavigateToAsync<MainPageViewModel>();
                            IsBusy = false;
                            return;
                        }
                        else
                        {
                            if (authenticationData.Error != null)
                            {
                                // Email and name errors are checked separately, so two alerts can
                                // appear one after the other. For example, EmailError set with
                                // NameError empty shows the email error and then the generic
                                // failure; with both set, both errors show and the generic one
                                // does not.
                                if (!string.IsNullOrEmpty(authenticationData.Error.EmailError))
                                {
                                    await Application.Current.MainPage.DisplayAlert("Error", authenticationData.Error.EmailError, "OK");
                                }

                                if (!string.IsNullOrEmpty(authenticationData.Error.NameError))
                                {
                                    await Application.Current.MainPage.DisplayAlert("Error", authenticationData.Error.NameError, "OK");
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert("Error", "Register process is failed.", "OK");
                                }
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error", "Register process is failed.", "OK");
                            }
                        }

                        IsBusy = false;
                    }
                    else
                    {
                        // A null response gets the same generic message as an exception.
                        await Application.Current.MainPage.DisplayAlert("Error", "Please contact administrator", "OK");
                    }
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Please contact administrator", "OK");
            }
            finally
            {
                // Clears IsBusy on every path, including the failed validation that returns
                // without an alert.
                IsBusy = false;
            }
        }

        #region "Validation Execute Methods"

        /// <summary>
        /// These return the field's result to Validate; when run through the validate commands, the
        /// result is discarded.
        /// </summary>
        private bool ExecuteValidateUserNameCommand()
        {
            return userName.Validate();
        }

        private bool ExecuteValidateGenderCommand()
        {
            return gender.Validate();
        }

        private bool ExecuteValidatePhoneNumberCommand()
        {
            return phoneNumber.Validate();
        }

        private bool ExecuteValidateLastNameCommand()
        {
            return lastName.Validate();
        }

        private bool ExecuteValidateFirstNameCommand()
        {
            return firstName.Validate();
        }

        private bool ExecuteValidatePasswordCommand()
        {
            return password.Validate();
        }

        private bool ExecuteValidateReEnterPasswordCommand()
        {
            return confirmPassword.Validate();
        }

        private bool ExecuteValidateEmailCommand()
        {
            return emailOrMobile.Validate();
        }

        #endregion

        /// <summary>
        /// Email needs to be non-empty and to pass IsValidEmailRule. The remaining fields only need
        /// to be non-empty, and confirm password must also equal the password.
        /// </summary>
        private void AddValidations()
        {
            emailOrMobile.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A email is required." });
            emailOrMobile.Validations.Add(new IsValidEmailRule<string> { ValidationMessage = "A valid email is required." });
            userName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A username is required." });
            password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A password is required." });

            confirmPassword.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A confirm password is required." });
            // ValueToMatch is a lambda, so confirm password is compared with the password's value
            // at validation time, not at the time the rule is added.
            confirmPassword.Validations.Add(new IsMatchingRule<string> { ValueToMatch = () => password.Value, ValidationMessage = "The passwords do not match." });

            firstName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A first name is required." });

            lastName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A last name is required." });

            gender.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A gender is required." });

            phoneNumber.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A phone number is required." });
        }

        private bool Validate()
        {
            // All four checks run before combining, so each field's validation state is updated
            // even when an earlier one fails.
            bool isValidUser = ExecuteValidateUserNameCommand();
            bool isValidEmail = ExecuteValidateEmailCommand();
            bool isValidPassword = ExecuteValidatePasswordCommand();
            bool isValidConfPassword = ExecuteValidateReEnterPasswordCommand();

            return isValidUser && isValidPassword && isValidEmail && isValidConfPassword;
        }
        #endregion
    }
}
