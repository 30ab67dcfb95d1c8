/*
 * Sends every shop API request: builds the URL from the configured base address, asks for JSON,
 * attaches the bearer token when one is stored, and serializes a body when one is given. One
 * static HttpClient with a 30 second timeout serves all calls. Any non-success status, exception
 * or timeout becomes default(T), which is null for the reference types the services use, so
 * callers test for null instead of catching.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NorvoNo.Services.Settings;

namespace NorvoNo.Services
{
    /// <summary>
    /// The one place that talks HTTP to the shop's web API: sends JSON, reads JSON, and gives
    /// default (null) on a failure status, a network error or an answer that is not JSON.
    /// </summary>
    internal static class ShopApiClient
    {
        /// <summary>
        /// Shared by all requests, so connections are reused instead of a client being created for
        /// each call.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static Task<T> GetAsync<T>(ISettingsService settings, string path)
        {
            return SendAsync<T>(settings, HttpMethod.Get, path, null);
        }

        public static Task<T> PostAsync<T>(ISettingsService settings, string path, object body)
        {
            return SendAsync<T>(settings, HttpMethod.Post, path, body);
        }

        public static Task<T> DeleteAsync<T>(ISettingsService settings, string path)
        {
            return SendAsync<T>(settings, HttpMethod.Delete, path, null);
        }

        private static async Task<T> SendAsync<T>(ISettingsService settings, HttpMethod method, string path, object body)
        {
            try
            {
                // The trailing slash matters because Uri replaces the base's last segment when it
                // resolves a relative path: with a base ending in /shop, api/books resolves to
                // /api/books, while with /shop/ it resolves to /shop/api/books.
                var baseUri = new Uri(settings.ShopApiBaseUrl.EndsWith("/") ? settings.ShopApiBaseUrl : settings.ShopApiBaseUrl + "/");
                using (var request = new HttpRequestMessage(method, new Uri(baseUri, path)))
                {
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // With no stored token the request goes out without an Authorization header,
                    // as sign-in and sign-up need.
                    if (!string.IsNullOrEmpty(settings.AuthAccessToken))
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", settings.AuthAccessToken);
                    }
                    if (body != null)
                    {
                        request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    }

                    using (var response = await _httpClient.SendAsync(request).ConfigureAwait(false))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            return default(T);
                        }
                        string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // A body that is not valid JSON throws here and lands in the catch; an
                        // empty body gives null.
                        return JsonConvert.DeserializeObject<T>(json);
                    }
                }
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
