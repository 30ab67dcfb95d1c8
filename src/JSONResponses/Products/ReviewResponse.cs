namespace NorvoNo.JSONResponses.Products
{
    /// <summary>
    /// A review of a book; CreatedAt is Unix seconds, as text.
    /// </summary>
    public class ReviewResponse
    {
        public string Name { get; set; }
        public string Subject { get; set; }
        public string CreatedAt { get; set; }
        public string Review { get; set; }
    }
}
