/*
 * Reads every category from the local database, then filters and sorts in memory through
 * NameOrder. The parameterless overload passes a null letter, which NameOrder treats as no filter,
 * so it returns all categories sorted by name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.Database;
using NorvoNo.Models;

namespace NorvoNo.DataStore
{
    public class CategoryStore : ICategoryStore
    {
        private readonly INorvoNoDatabase _database;

        public CategoryStore(INorvoNoDatabase database)
        {
            _database = database;
        }

        public Task<List<CategoryInfo>> GetCategories()
        {
            return GetCategories(null);
        }

        public async Task<List<CategoryInfo>> GetCategories(string letter)
        {
            var connection = await _database.GetConnection().ConfigureAwait(false);
            var categories = await connection.Table<CategoryInfo>().ToListAsync().ConfigureAwait(false);
            return NameOrder.StartingWith(categories, c => c.CategoryName, letter);
        }
    }
}
