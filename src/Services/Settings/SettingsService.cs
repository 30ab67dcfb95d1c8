/*
 * Reads and writes each setting under a fixed key in Application.Current.Properties, saving the
 * properties after every write. A missing key or a value of another type gives the setting's
 * default: null for the token and user id, DateTime.MinValue for the master data time, and the
 * built-in base address for the shop API.
 */
using System;
using Xamarin.Forms;

namespace NorvoNo.Services.Settings
{
    /// <summary>
    /// Keeps the settings in the application's properties, which the platform stores across starts.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private const string AccessTokenKey = "access_token";
        private const string UserIdKey = "user_id";
        private const string MasterDataDbUpdateAtKey = "master_data_db_update_at";
        private const string ShopApiBaseUrlKey = "shop_api_base_url";
        // The shop API of this machine; a phone build points the setting at the shop's address.
        private const string ShopApiBaseUrlDefault = "http://127.0.0.1:5080/";

        public string AuthAccessToken
        {
            get => GetValue<string>(AccessTokenKey, null);
            set => SetValue(AccessTokenKey, value);
        }

        public string UserId
        {
            get => GetValue<string>(UserIdKey, null);
            set => SetValue(UserIdKey, value);
        }

        public DateTime MasterDataDbUpdateAt
        {
            get => GetValue(MasterDataDbUpdateAtKey, DateTime.MinValue);
            set => SetValue(MasterDataDbUpdateAtKey, value);
        }

        public string ShopApiBaseUrl
        {
            get => GetValue(ShopApiBaseUrlKey, ShopApiBaseUrlDefault);
            set => SetValue(ShopApiBaseUrlKey, value);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            // The type test makes a stored value of an unexpected type read as the default instead
            // of throwing; for example, a string under the update-time key gives
            // DateTime.MinValue.
            if (Application.Current.Properties.TryGetValue(key, out object value) && value is T typed)
                return typed;
            return defaultValue;
        }

        private void SetValue(string key, object value)
        {
            // Null removes the key, so the next read gives the default; this is how signing out
            // clears the token and the user id.
            if (value == null)
                Application.Current.Properties.Remove(key);
            else
                Application.Current.Properties[key] = value;
            Application.Current.SavePropertiesAsync();
        }
    }
}
