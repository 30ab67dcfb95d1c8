/*
 * Holds one address for binding. The text fields and IsDefault raise property-change notifications
 * through their setters, while AddressId, UserId and AddressType are plain auto-properties that
 * notify nothing when changed.
 */
using NorvoNo.Helpers;

namespace NorvoNo.ViewModels
{
    public class UserAddressModel : Base.ViewModelBase
    {
        public UserAddressModel()
        {
        }

        /// <summary>
        /// Changes to these three after binding do not go through OnPropertyChanged, so bound views
        /// are not told of them.
        /// </summary>
        public int AddressId { get; set; }
        public string UserId { get; set; }
        public AddressType AddressType { get; set; }
        public string Fullname { get => fullname; set { fullname = value; OnPropertyChanged(nameof(Fullname)); } }
        public string Address1 { get => address1; set { address1 = value; OnPropertyChanged(nameof(Address1)); } }
        public string Address2 { get => address2; set { address2 = value; OnPropertyChanged(nameof(Address2)); } }
        public string PostalCode { get => postalCode; set { postalCode = value; OnPropertyChanged(nameof(PostalCode)); } }
        public string Locality { get => locality; set { locality = value; OnPropertyChanged(nameof(Locality)); } }
        public string Country { get => country; set { country = value; OnPropertyChanged(nameof(Country)); } }
        public string MobileNum { get => mobileNum; set { mobileNum = value; OnPropertyChanged(nameof(MobileNum)); } }
        public bool IsDefault { get => isDefault; set { isDefault = value; OnPropertyChanged(nameof(IsDefault)); } }

        /// <summary>
        /// Backing fields for the notifying properties above; each is written only through its
        /// property's setter.
        /// </summary>
        private string fullname;
        private string address1;
        private string address2;
        private string postalCode;
        private string locality;
        private string country;
        private string mobileNum;
        private bool isDefault;
    }
}
