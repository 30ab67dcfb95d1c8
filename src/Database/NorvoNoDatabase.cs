/*
 * Opens one shared SQLite connection lazily and replaces the stored master data as a whole. On its
 * first call, GetConnection creates the folder, the connection and all five tables, then hands
 * that same connection to every later caller. SaveMasterData derives link rows from the books,
 * then empties and refills all tables inside one transaction, so a failing insert rolls back the
 * deletes as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorvoNo.Models;
using SQLite;

namespace NorvoNo.Database
{
    /// <summary>
    /// Keeps the master data in "NorvoNo.db3" in the host's local application data folder
    /// (on Linux $XDG_DATA_HOME, else ~/.local/share), which is created if missing.
    /// </summary>
    public class NorvoNoDatabase : INorvoNoDatabase
    {
        public const string FileName = "NorvoNo.db3";

        private readonly SemaphoreSlim _initLock = new SemaphoreSlim(1, 1);
        private SQLiteAsyncConnection _connection;

        public static string DatabasePath
        {
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                return Path.Combine(folder, FileName);
            }
        }

        public async Task<SQLiteAsyncConnection> GetConnection()
        {
            // This fast path skips the lock; once set, _connection is never replaced.
            if (_connection != null)
            {
                return _connection;
            }

            await _initLock.WaitAsync().ConfigureAwait(false);
            try
            {
                // A caller that waited on the lock finds the connection already made and returns
                // it instead of opening a second one.
                if (_connection == null)
                {
                    string path = DatabasePath;
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    var connection = new SQLiteAsyncConnection(path);
                    await connection.CreateTablesAsync<AuthorInfo, CategoryInfo, BookInfo, BookCategoryInfo, BookAuthorInfo>().ConfigureAwait(false);
                    // The connection is assigned only after its tables exist, so the unlocked
                    // check never hands out a connection with missing tables.
                    _connection = connection;
                }
                return _connection;
            }
            finally
            {
                // Because the release sits in finally, a failed table creation leaves _connection
                // null, and the next call tries again.
                _initLock.Release();
            }
        }

        public async Task SaveMasterData(List<AuthorInfo> authors, List<CategoryInfo> categories, List<BookInfo> books)
        {
            // New link rows, so the callers' objects are not changed and every link carries its book.
            var bookCategories = books
                .SelectMany(b => (b.Categories ?? new List<BookCategoryInfo>())
                    .Select(c => new BookCategoryInfo { BookInfoServerId = b.ServerId, CategoryInfoServerId = c.CategoryInfoServerId }))
                .ToList();
            // Example: book 7 with AuthorsInfo [12, 4] yields rows (7,12) then (7,4). Inserted in
            // that order, their rowids let BookStore read author 12 first.
            var bookAuthors = books
                .SelectMany(b => (b.AuthorsInfo ?? new List<BookAuthorInfo>())
                    .Select(a => new BookAuthorInfo { BookInfoServerId = b.ServerId, AuthorInfoServerId = a.AuthorInfoServerId }))
                .ToList();

            var connection = await GetConnection().ConfigureAwait(false);
            await connection.RunInTransactionAsync(db =>
            {
                db.DeleteAll<BookAuthorInfo>();
                db.DeleteAll<BookCategoryInfo>();
                db.DeleteAll<BookInfo>();
                db.DeleteAll<CategoryInfo>();
                db.DeleteAll<AuthorInfo>();

                // "OR REPLACE": a server id sent twice keeps its last version instead of failing the save.
                db.InsertAll(authors, "OR REPLACE", false);
                db.InsertAll(categories, "OR REPLACE", false);
                db.InsertAll(books, "OR REPLACE", false);
                db.InsertAll(bookCategories, false);
                db.InsertAll(bookAuthors, false);
            }).ConfigureAwait(false);
        }
    }
}
