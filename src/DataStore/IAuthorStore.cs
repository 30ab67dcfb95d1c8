using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.Models;

namespace NorvoNo.DataStore
{
    public interface IAuthorStore
    {
        /// <summary>
        /// All stored authors, sorted by name.
        /// </summary>
        Task<List<AuthorInfo>> GetAuthors();

        /// <summary>
        /// The authors whose name starts with the letter (case ignored), sorted by name.
        /// </summary>
        Task<List<AuthorInfo>> GetAuthors(string letter);
    }
}
