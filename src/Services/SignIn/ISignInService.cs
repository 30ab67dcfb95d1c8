using System.Threading.Tasks;
using NorvoNo.JSONResponses.Auth;
using NorvoNo.JSONResponses.Common;

namespace NorvoNo.Services.SignIn
{
    public interface ISignInService
    {
        /// <summary>
        /// Signs in by user name or email; the answer has no Token when the credentials are wrong.
        /// </summary>
        Task<AuthenticationResponse> SignInRequest(string user, string password);

        /// <summary>
        /// Asks the shop to send a PIN for resetting the password of this account.
        /// </summary>
        Task<SuccessResponse> ForgotPasswordValidateRequest(string emailOrMobile);

        Task<SuccessResponse> ForgotPasswordPINCodeValidateRequest(string emailOrMobile, string pin);

        Task<SuccessResponse> ResetPasswordRequest(string emailOrMobile, string pin, string password);
    }
}
