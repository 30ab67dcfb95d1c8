/*
 * Posts a new account's details to the shop API's sign-up endpoint through ShopApiClient; the
 * answer is null when the request fails.
 */
using System.Threading.Tasks;
using NorvoNo.JSONResponses.Auth;
using NorvoNo.Services.Settings;

namespace NorvoNo.Services.SignUp
{
    public class SignUpService : ISignUpService
    {
        private readonly ISettingsService _settingsService;

        public SignUpService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public Task<AuthenticationResponse> SignUpRequest(string userName, string email, string password,
            string firstName, string lastName, string mobileNumber, string gender)
        {
            // All seven arguments go into the JSON body as they are; nothing is checked or trimmed
            // here.
            return ShopApiClient.PostAsync<AuthenticationResponse>(_settingsService, "api/auth/signup", new
            {
                UserName = userName,
                Email = email,
                Password = password,
                FirstName = firstName,
                LastName = lastName,
                MobileNumber = mobileNumber,
                Gender = gender
            });
        }
    }
}
