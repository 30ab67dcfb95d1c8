/*
 * Groups constant string keys, each equal to its own field name, so code that refers to a key
 * through these fields uses one shared spelling.
 */
namespace NorvoNo.ViewModels.Base
{
    public class MessageKeys
    {
        public const string DownloadAuthors = "DownloadAuthors";
        public const string DownloadCategories = "DownloadCategories";
        public const string AddItemToCart = "AddItemToCart";
        public const string CartTotalChanged = "CartTotalChanged";
        public const string NavigateToSearch = "NavigateToSearch";
        public const string DownloadComplete = "DownloadComplete";
        public const string PaymentStatus = "PaymentStatus";
    }
}
