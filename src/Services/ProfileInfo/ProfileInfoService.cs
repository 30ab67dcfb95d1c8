/*
 * Reads and changes a user's profile data on the shop API: the user, addresses, purchased books
 * and notifications, plus the contact message. Every call goes through ShopApiClient, so a failed
 * request yields null. GetAllAddresses and GetPurchasedBooks replace that null with an empty list
 * so lists can bind without checks, while the other methods hand the null on. User and address ids
 * go into the path, and the remaining fields travel as a JSON body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.JSONResponses.Common;
using NorvoNo.JSONResponses.Order;
using NorvoNo.JSONResponses.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels;

namespace NorvoNo.Services.ProfileInfo
{
    public class ProfileInfoService : IProfileInfoService
    {
        private readonly ISettingsService _settingsService;

        public ProfileInfoService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public Task<UserResponse> GetUser(int userId)
        {
            return ShopApiClient.GetAsync<UserResponse>(_settingsService, $"api/users/{userId}");
        }

        public async Task<List<AddressResponse>> GetAllAddresses(int userId)
        {
            var addresses = await ShopApiClient.GetAsync<List<AddressResponse>>(_settingsService, $"api/users/{userId}/addresses");
            // An empty list here means either that the user has no addresses or that the request
            // failed; callers cannot tell the two apart.
            return addresses ?? new List<AddressResponse>();
        }

        public Task<AddressResponse> CreateNewAddress(UserAddressModel address)
        {
            // The user id goes in the path, not the body. AddressId 0 asks for a new address and
            // any other value updates that address. AddressType is sent as its ToString text.
            return ShopApiClient.PostAsync<AddressResponse>(_settingsService, $"api/users/{address.UserId}/addresses", new
            {
                address.AddressId,
                AddressType = address.AddressType.ToString(),
                address.Fullname,
                address.Address1,
                address.Address2,
                address.PostalCode,
                address.Locality,
                address.Country,
                address.MobileNum,
                address.IsDefault
            });
        }

        public Task<SuccessResponse> ChangeDefaultAddresses(int userId, string addressType, int addressId)
        {
            // addressType is passed through as given, with no check that it is one of the two
            // types.
            return ShopApiClient.PostAsync<SuccessResponse>(_settingsService, $"api/users/{userId}/addresses/default",
                new { AddressType = addressType, AddressId = addressId });
        }

        public Task<SuccessResponse> DeleteAddress(int userId, int addressId)
        {
            // A DELETE with no body; both ids go in the path only.
            return ShopApiClient.DeleteAsync<SuccessResponse>(_settingsService, $"api/users/{userId}/addresses/{addressId}");
        }

        public async Task<List<PurchasedBookResponse>> GetPurchasedBooks(int userId)
        {
            var books = await ShopApiClient.GetAsync<List<PurchasedBookResponse>>(_settingsService, $"api/users/{userId}/purchased-books");
            return books ?? new List<PurchasedBookResponse>();
        }

        public Task<List<NotificationResponse>> GetNotifications(int userId)
        {
            return ShopApiClient.GetAsync<List<NotificationResponse>>(_settingsService, $"api/users/{userId}/notifications");
        }

        public Task<SuccessResponse> SendEmail(string name, string email, string subject, string message)
        {
            return ShopApiClient.PostAsync<SuccessResponse>(_settingsService, "api/contact",
                new { Name = name, Email = email, Subject = subject, Message = message });
        }
    }
}
