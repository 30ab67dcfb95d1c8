/*
 * Reads every author from the local database, then filters and sorts in memory through NameOrder.
 * The parameterless overload passes a null letter, which NameOrder treats as no filter, so it
 * returns all authors sorted by name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.Database;
using NorvoNo.Models;

namespace NorvoNo.DataStore
{
    public class AuthorStore : IAuthorStore
    {
        private readonly INorvoNoDatabase _database;

        public AuthorStore(INorvoNoDatabase database)
        {
            _database = database;
        }

        public Task<List<AuthorInfo>> GetAuthors()
        {
            return GetAuthors(null);
        }

        public async Task<List<AuthorInfo>> GetAuthors(string letter)
        {
            var connection = await _database.GetConnection().ConfigureAwait(false);
            var authors = await connection.Table<AuthorInfo>().ToListAsync().ConfigureAwait(false);
            return NameOrder.StartingWith(authors, a => a.AuthorName, letter);
        }
    }
}
