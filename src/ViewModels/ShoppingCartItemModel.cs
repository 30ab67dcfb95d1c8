using NorvoNo.ViewModels.Base;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// One line of the cart; AddedQuantity raises change notifications as the cart edits it.
    /// </summary>
    public class ShoppingCartItemModel : ViewModelBase
    {
        private int addedQuantity;

        public int BookId { get; set; }
        public string BookTitle { get; set; }
        public string BookAuthor { get; set; }
        public string BookThumbnailImage { get; set; }
        public decimal BookSellPrice { get; set; }
        public decimal BookListPrice { get; set; }

        public int AddedQuantity
        {
            get => addedQuantity;
            set
            {
                addedQuantity = value;
                OnPropertyChanged(nameof(AddedQuantity));
            }
        }
    }
}
