using System.Threading.Tasks;
using NorvoNo.JSONResponses.Auth;

namespace NorvoNo.Services.SignUp
{
    public interface ISignUpService
    {
        /// <summary>
        /// Creates the account and signs it in; a taken email or user name comes back in Error,
        /// with no Token.
        /// </summary>
        Task<AuthenticationResponse> SignUpRequest(string userName, string email, string password,
            string firstName, string lastName, string mobileNumber, string gender);
    }
}
