using System.Collections.Generic;
using SQLite;

namespace NorvoNo.Models
{
    /// <summary>
    /// A book of the shop's master data, as the shop API sends it and the local database keeps it.
    /// Price is in cents, as text; the category and author links are kept in their own tables.
    /// </summary>
    public class BookInfo
    {
        [PrimaryKey]
        public int ServerId { get; set; }
        public string Name { get; set; }
        public string BookImageUrl { get; set; }
        public string AuthorName { get; set; }
        public string Price { get; set; }
        public string Discription { get; set; }
        public string ISBN { get; set; }
        public string Language { get; set; }
        public string SoldBy { get; set; }
        public int NodeId { get; set; }
        public string IsNewBook { get; set; }
        public string IsBestseller { get; set; }
        public string Type { get; set; }
        public string ItemQuantity { get; set; }

        [Ignore]
        public List<BookCategoryInfo> Categories { get; set; }

        [Ignore]
        public List<BookAuthorInfo> AuthorsInfo { get; set; }
    }

    public class BookCategoryInfo
    {
        [Indexed]
        public int BookInfoServerId { get; set; }
        public int CategoryInfoServerId { get; set; }
    }

    public class BookAuthorInfo
    {
        [Indexed]
        public int BookInfoServerId { get; set; }
        public int AuthorInfoServerId { get; set; }
    }
}
