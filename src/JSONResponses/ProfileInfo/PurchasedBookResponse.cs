namespace NorvoNo.JSONResponses.ProfileInfo
{
    /// <summary>
    /// A book the user has paid for; BookId is the book's ServerId.
    /// </summary>
    public class PurchasedBookResponse
    {
        public int BookId { get; set; }
    }
}
