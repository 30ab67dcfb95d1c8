namespace NorvoNo.JSONResponses.Products
{
    /// <summary>
    /// A book as the details request answers it; NID is the node id that reviews are kept under.
    /// </summary>
    public class BookDetailResponse
    {
        public int BookId { get; set; }
        public int NID { get; set; }
        public string Name { get; set; }
        public string SoldBy { get; set; }
        public string AuthorName { get; set; }
        public string Price { get; set; }
        public string Discription { get; set; }
        public string ISBN { get; set; }
        public string Language { get; set; }
        public string Type { get; set; }
        public string ItemQuantity { get; set; }
        public string BookImageUrl { get; set; }
    }
}
