using SQLite;

namespace NorvoNo.Models
{
    /// <summary>
    /// A book category of the shop's master data, as the shop API sends it and the local database keeps it.
    /// </summary>
    public class CategoryInfo
    {
        [PrimaryKey]
        public int ServerId { get; set; }
        public string CategoryName { get; set; }
    }
}
