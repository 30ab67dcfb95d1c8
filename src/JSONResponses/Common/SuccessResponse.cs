namespace NorvoNo.JSONResponses.Common
{
    /// <summary>
    /// Plain outcome of a shop API request; Message says why when Success is false.
    /// </summary>
    public class SuccessResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
