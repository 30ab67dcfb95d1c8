namespace NorvoNo.JSONResponses.Order
{
    /// <summary>
    /// A created (unpaid) order; PaymentUrl is the absolute address of the bank page that pays it.
    /// </summary>
    public class OrderResponse
    {
        public int OrderId { get; set; }
        public string PaymentUrl { get; set; }
    }
}
