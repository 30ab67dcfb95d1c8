/*
 * Reads catalog data and book reviews from the shop API and posts new reviews, each call being one
 * ShopApiClient request under the configured base address. Failures come back as null, except from
 * SendReview, which turns a null into a failed response so its callers can always read Status.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.JSONResponses.Products;
using NorvoNo.Models;
using NorvoNo.Services.Settings;

namespace NorvoNo.Services.Products
{
    public class ProductService : IProductService
    {
        private readonly ISettingsService _settingsService;

        public ProductService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public Task<List<AuthorInfo>> GetAuthors()
        {
            return ShopApiClient.GetAsync<List<AuthorInfo>>(_settingsService, "api/authors");
        }

        public Task<List<CategoryInfo>> GetCategories()
        {
            return ShopApiClient.GetAsync<List<CategoryInfo>>(_settingsService, "api/categories");
        }

        public Task<List<BookInfo>> GetBooks()
        {
            return ShopApiClient.GetAsync<List<BookInfo>>(_settingsService, "api/books");
        }

        public Task<List<BookDetailResponse>> BookDetails(int bookId)
        {
            return ShopApiClient.GetAsync<List<BookDetailResponse>>(_settingsService, $"api/books/{bookId}");
        }

        public Task<List<ReviewResponse>> GetBookReviews(int nodeId)
        {
            return ShopApiClient.GetAsync<List<ReviewResponse>>(_settingsService, $"api/nodes/{nodeId}/reviews");
        }

        public async Task<SendReviewResponse> SendReview(int userId, string nodeId, string subject, string review)
        {
            // nodeId is a string placed in the path, so it is escaped; a null nodeId becomes an
            // empty segment, and the path still forms a valid URL.
            var response = await ShopApiClient.PostAsync<SendReviewResponse>(_settingsService,
                $"api/nodes/{System.Uri.EscapeDataString(nodeId ?? "")}/reviews",
                new { UserId = userId, Subject = subject, Review = review });
            // A null from ShopApiClient covers an error status, a network failure and an
            // unreadable answer alike.
            return response ?? new SendReviewResponse { Status = "Failed", Message = "The review could not be sent." };
        }
    }
}
