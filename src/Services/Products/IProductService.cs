using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.JSONResponses.Products;
using NorvoNo.Models;

namespace NorvoNo.Services.Products
{
    public interface IProductService
    {
        Task<List<AuthorInfo>> GetAuthors();
        Task<List<CategoryInfo>> GetCategories();
        Task<List<BookInfo>> GetBooks();

        /// <summary>
        /// The book with this ServerId, as a list of one item; null on failure.
        /// </summary>
        Task<List<BookDetailResponse>> BookDetails(int bookId);

        Task<List<ReviewResponse>> GetBookReviews(int nodeId);

        /// <summary>
        /// Never null: a failed request answers a Status other than "Success".
        /// </summary>
        Task<SendReviewResponse> SendReview(int userId, string nodeId, string subject, string review);
    }
}
