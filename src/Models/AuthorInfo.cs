using SQLite;

namespace NorvoNo.Models
{
    /// <summary>
    /// An author of the shop's master data, as the shop API sends it and the local database keeps it.
    /// </summary>
    public class AuthorInfo
    {
        [PrimaryKey]
        public int ServerId { get; set; }
        public string AuthorName { get; set; }
    }
}
