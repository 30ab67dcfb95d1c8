/*
 * Holds a user's profile for binding. Every string property and the nested Address raise a
 * property-change notification when set, so edits reach bound views; UserId is a plain
 * auto-property that does not notify.
 */
using NorvoNo.Helpers;

namespace NorvoNo.ViewModels
{
    public class UserInfoModel:Base.ViewModelBase
    {
        public UserInfoModel()
        {
        }

        #region "Properties"
        
        /// <summary>
        /// UserId is an int here, while UserAddressModel keeps its UserId as a string.
        /// </summary>
        public int UserId { get; set; }

        public string UserName { get => userName; set { userName = value; OnPropertyChanged(nameof(UserName)); } }
        public string UserEmail { get => userEmail; set { userEmail = value; OnPropertyChanged(nameof(UserEmail)); } }
        public string FirstName { get => firstName; set { firstName = value; OnPropertyChanged(nameof(FirstName)); } }
        public string LastName { get => lastName; set { lastName = value; OnPropertyChanged(nameof(LastName)); } }
        public string PhoneNumber { get => phoneNumber; set { phoneNumber = value; OnPropertyChanged(nameof(PhoneNumber)); } }
        public string MobileNumber { get => mobileNumber; set { mobileNumber = value; OnPropertyChanged(nameof(MobileNumber)); } }
        public string Gender { get => gender; set { gender = value; OnPropertyChanged(nameof(Gender)); } }

        private string userName;
        private string userEmail;
        private string firstName;
        private string lastName;
        private string phoneNumber;
        private string mobileNumber;
        private string gender;
        /// <summary>
        /// Replacing Address notifies here; edits inside the existing address notify through
        /// UserAddressModel's own setters instead.
        /// </summary>
        private UserAddressModel address;

        public UserAddressModel Address { get => address; set { address = value; OnPropertyChanged(nameof(Address)); } }

        #endregion
    }
}
