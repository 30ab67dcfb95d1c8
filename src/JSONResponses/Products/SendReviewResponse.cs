namespace NorvoNo.JSONResponses.Products
{
    /// <summary>
    /// Outcome of sending a review: Status is "Success" when it was stored.
    /// </summary>
    public class SendReviewResponse
    {
        public string Status { get; set; }
        public string Message { get; set; }
    }
}
