/*
 * Wraps the sign-in and password reset calls to the shop API. The reset flow is three posts in
 * order: forgot-password asks for a PIN, the PIN call checks it, and reset-password sends the same
 * email-or-mobile and PIN with the new password. Each call returns null when the request fails.
 */
using System.Threading.Tasks;
using NorvoNo.JSONResponses.Auth;
using NorvoNo.JSONResponses.Common;
using NorvoNo.Services.Settings;

namespace NorvoNo.Services.SignIn
{
    public class SignInService : ISignInService
    {
        private readonly ISettingsService _settingsService;

        public SignInService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public Task<AuthenticationResponse> SignInRequest(string user, string password)
        {
            // Nothing is stored here; a caller keeps the token, for example through
            // ViewModelBase.SaveSettings. A token still stored from before is sent along with this
            // request.
            return ShopApiClient.PostAsync<AuthenticationResponse>(_settingsService, "api/auth/signin",
                new { User = user, Password = password });
        }

        public Task<SuccessResponse> ForgotPasswordValidateRequest(string emailOrMobile)
        {
            return ShopApiClient.PostAsync<SuccessResponse>(_settingsService, "api/auth/forgot-password",
                new { EmailOrMobile = emailOrMobile });
        }

        public Task<SuccessResponse> ForgotPasswordPINCodeValidateRequest(string emailOrMobile, string pin)
        {
            return ShopApiClient.PostAsync<SuccessResponse>(_settingsService, "api/auth/forgot-password/pin",
                new { EmailOrMobile = emailOrMobile, Pin = pin });
        }

        public Task<SuccessResponse> ResetPasswordRequest(string emailOrMobile, string pin, string password)
        {
            return ShopApiClient.PostAsync<SuccessResponse>(_settingsService, "api/auth/reset-password",
                new { EmailOrMobile = emailOrMobile, Pin = pin, Password = password });
        }
    }
}
