/*
 * Carries a single search key and has no other members.
 */
namespace NorvoNo.Messages
{
    public class SearchBooks
    {
        public string SearchKey { get; set; }
    }
}
