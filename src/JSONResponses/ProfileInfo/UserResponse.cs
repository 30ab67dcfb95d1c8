namespace NorvoNo.JSONResponses.ProfileInfo
{
    /// <summary>
    /// A user's profile. Address is the default billing address, or null when the user has none.
    /// </summary>
    public class UserResponse
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string MobileNumber { get; set; }
        public string Gender { get; set; }
        public UserAddress Address { get; set; }
    }

    public class UserAddress
    {
        public string FullName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string PostalCode { get; set; }
        public string Locality { get; set; }
        public string Country { get; set; }
    }
}
