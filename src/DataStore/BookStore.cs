/*
 * Loads every book with its category and author links from the local database and attaches the
 * links in memory. GetBooks reads the three tables, FillLinks groups the link rows by book server
 * id and assigns them, then sorts by name. GetBooks(ids) filters that full result, so it reads
 * every row on each call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorvoNo.Database;
using NorvoNo.Models;

namespace NorvoNo.DataStore
{
    public class BookStore : IBookStore
    {
        private readonly INorvoNoDatabase _database;

        public BookStore(INorvoNoDatabase database)
        {
            _database = database;
        }

        public async Task<List<BookInfo>> GetBooks()
        {
            var connection = await _database.GetConnection().ConfigureAwait(false);
            var books = await connection.Table<BookInfo>().ToListAsync().ConfigureAwait(false);
            // rowid keeps the links in the order the server sent them (AuthorsInfo[0] is the first author).
            var categories = await connection.QueryAsync<BookCategoryInfo>("SELECT * FROM BookCategoryInfo ORDER BY rowid").ConfigureAwait(false);
            var authors = await connection.QueryAsync<BookAuthorInfo>("SELECT * FROM BookAuthorInfo ORDER BY rowid").ConfigureAwait(false);
            return FillLinks(books, categories, authors);
        }

        public async Task<List<BookInfo>> GetBooks(List<int> ids)
        {
            var books = await GetBooks().ConfigureAwait(false);
            // Filtering after the sort keeps name order; an id listed twice still yields its book
            // once, and ids must not be null.
            return books.Where(b => ids.Contains(b.ServerId)).ToList();
        }

        private static List<BookInfo> FillLinks(List<BookInfo> books, List<BookCategoryInfo> categories, List<BookAuthorInfo> authors)
        {
            var categoriesByBook = categories.ToLookup(c => c.BookInfoServerId);
            var authorsByBook = authors.ToLookup(a => a.BookInfoServerId);
            foreach (var book in books)
            {
                // A book with no link rows gets an empty list rather than null, because a lookup
                // gives an empty sequence for a missing key. For example, rows (7,3) then (7,5)
                // give book 7 the Categories [3,5].
                book.Categories = categoriesByBook[book.ServerId].ToList();
                book.AuthorsInfo = authorsByBook[book.ServerId].ToList();
            }
            return NameOrder.SortByName(books, b => b.Name);
        }
    }
}
