/*
 * Sends the contact form through the profile service and reports the outcome in an alert.
 * SubmitCommand runs only while not busy. It stops with an offline alert before any request is
 * made, and otherwise sends the four bound fields as they stand.
 */
using System.Threading.Tasks;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// View model for contact us: sends the user's name, email, subject and message to the shop.
    /// </summary>
    public class SendEmailViewModel : ViewModelBase
    {
        private readonly IProfileInfoService _profileInfoService;

        public SendEmailViewModel(IProfileInfoService profileInfoService)
        {
            _profileInfoService = profileInfoService;
            SubmitCommand = new Command(async () => await ExecuteSubmitCommand(), () => !IsBusy);
        }

        private string userName;
        public string UserName
        {
            get => userName;
            set
            {
                userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        private string userEmail;
        public string UserEmail
        {
            get => userEmail;
            set
            {
                userEmail = value;
                OnPropertyChanged(nameof(UserEmail));
            }
        }

        private string emailSubject;
        public string EmailSubject
        {
            get => emailSubject;
            set
            {
                emailSubject = value;
                OnPropertyChanged(nameof(EmailSubject));
            }
        }

        private string emailBody;
        public string EmailBody
        {
            get => emailBody;
            set
            {
                emailBody = value;
                OnPropertyChanged(nameof(EmailBody));
            }
        }

        public Command SubmitCommand { get; }

        private async Task ExecuteSubmitCommand()
        {
            // The connection check comes before IsBusy is set, so an offline attempt leaves the
            // form usable.
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }
            IsBusy = true;
            // Name, email, subject and message are sent as bound, and are null if the user never
            // touched that field.
            var response = await _profileInfoService.SendEmail(UserName, UserEmail, EmailSubject, EmailBody);
            IsBusy = false;
            // Success needs both a non-null response and its Success flag; anything else goes to
            // the error alert.
            if (response != null && response.Success)
            {
                await Application.Current.MainPage.DisplayAlert("Thank you", "Your message has been sent.", "OK");
                // Only subject and body are cleared after sending; name and email stay filled in
                // for another message.
                EmailSubject = string.Empty;
                EmailBody = string.Empty;
            }
            else
            {
                // Shows the server's message when there is one, otherwise a generic retry prompt;
                // the fields keep their text so the user can send again.
                await Application.Current.MainPage.DisplayAlert("Error", response?.Message ?? "Please try again", "OK");
            }
        }
    }
}
