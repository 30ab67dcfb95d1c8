using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.JSONResponses.Common;
using NorvoNo.JSONResponses.Order;
using NorvoNo.JSONResponses.ProfileInfo;
using NorvoNo.ViewModels;

namespace NorvoNo.Services.ProfileInfo
{
    public interface IProfileInfoService
    {
        /// <summary>
        /// The user with the default billing address in Address (null if none); null on failure.
        /// </summary>
        Task<UserResponse> GetUser(int userId);

        /// <summary>
        /// All addresses of both types; an empty list on failure.
        /// </summary>
        Task<List<AddressResponse>> GetAllAddresses(int userId);

        /// <summary>
        /// Adds the address, or updates the existing one when AddressId is not 0; null on failure.
        /// </summary>
        Task<AddressResponse> CreateNewAddress(UserAddressModel address);

        /// <summary>
        /// Makes this address the default of its type ("billing" or "shipping"); null on failure.
        /// </summary>
        Task<SuccessResponse> ChangeDefaultAddresses(int userId, string addressType, int addressId);

        Task<SuccessResponse> DeleteAddress(int userId, int addressId);

        /// <summary>
        /// The books of the user's paid orders; an empty list on failure.
        /// </summary>
        Task<List<PurchasedBookResponse>> GetPurchasedBooks(int userId);

        Task<List<NotificationResponse>> GetNotifications(int userId);

        /// <summary>
        /// Contact us: sends the message to the shop.
        /// </summary>
        Task<SuccessResponse> SendEmail(string name, string email, string subject, string message);
    }
}
