using NorvoNo.ViewModels;

namespace NorvoNo.Helpers
{
    /// <summary>
    /// Navigation parameter for sign-in: where the user came from and, from a review, the book.
    /// </summary>
    public class BookViewNavigationParam
    {
        public NavigationTypes NavigationType { get; set; }
        public ProductInfoModel SelectedProduct { get; set; }
    }
}
