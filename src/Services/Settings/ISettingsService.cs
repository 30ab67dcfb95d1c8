/*
 * The app's stored settings: sign-in token and user id, master data download time, and the shop
 * API address.
 */
using System;

namespace NorvoNo.Services.Settings
{
    public interface ISettingsService
    {
        string AuthAccessToken { get; set; }
        string UserId { get; set; }
        DateTime MasterDataDbUpdateAt { get; set; }
        string ShopApiBaseUrl { get; set; }
    }
}
