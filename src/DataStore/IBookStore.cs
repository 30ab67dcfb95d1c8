using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.Models;

namespace NorvoNo.DataStore
{
    public interface IBookStore
    {
        /// <summary>
        /// All stored books, sorted by name, with Categories and AuthorsInfo filled.
        /// </summary>
        Task<List<BookInfo>> GetBooks();

        /// <summary>
        /// The stored books with these server ids, sorted by name, with Categories and AuthorsInfo
        /// filled; ids not stored are left out.
        /// </summary>
        Task<List<BookInfo>> GetBooks(List<int> ids);
    }
}
