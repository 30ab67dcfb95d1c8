namespace NorvoNo.JSONResponses.Auth
{
    /// <summary>
    /// Answer of the shop API to sign-in and sign-up: a token and the user id on success, else the
    /// field errors.
    /// </summary>
    public class AuthenticationResponse
    {
        public string Token { get; set; }
        public string UserId { get; set; }
        public AuthenticationError Error { get; set; }
    }

    public class AuthenticationError
    {
        public string EmailError { get; set; }
        public string NameError { get; set; }
    }
}
