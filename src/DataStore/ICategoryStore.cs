using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.Models;

namespace NorvoNo.DataStore
{
    public interface ICategoryStore
    {
        /// <summary>
        /// All stored categories, sorted by name.
        /// </summary>
        Task<List<CategoryInfo>> GetCategories();

        /// <summary>
        /// The categories whose name starts with the letter (case ignored), sorted by name.
        /// </summary>
        Task<List<CategoryInfo>> GetCategories(string letter);
    }
}
