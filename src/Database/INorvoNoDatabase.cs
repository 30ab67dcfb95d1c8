using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.Models;
using SQLite;

namespace NorvoNo.Database
{
    /// <summary>
    /// The app's local SQLite store of the shop's master data (authors, categories, books and
    /// the books' category and author links).
    /// </summary>
    public interface INorvoNoDatabase
    {
        /// <summary>
        /// The open connection, with every master data table created.
        /// </summary>
        Task<SQLiteAsyncConnection> GetConnection();

        /// <summary>
        /// Replaces all stored master data with the given lists, in one transaction. The links are
        /// taken from each book's Categories and AuthorsInfo, in their order.
        /// </summary>
        Task SaveMasterData(List<AuthorInfo> authors, List<CategoryInfo> categories, List<BookInfo> books);
    }
}
