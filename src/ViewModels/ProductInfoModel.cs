/*
 * Represents one book in a list and opens its details when selected. The list view models fill its
 * properties through an object initializer after construction. SelectProductCommand navigates to
 * the book details and passes this instance as the navigation data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NorvoNo.Services.Navigation;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// A book as the book lists show it. Members that change after the item is built (title, seller,
    /// node id, cart state, quantity) raise change notifications; the rest are set once.
    /// </summary>
    public class ProductInfoModel : ViewModelBase
    {
        /// <summary>
        /// Used only by SelectProductCommand to navigate.
        /// </summary>
        private readonly INavigationService _navigationService;
        private string bookTitle;
        private string soldBy;
        private int nodeId;
        private string addToCartText;
        private bool isAddedToCart;
        private int addedQuantity;

        public ProductInfoModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // The quantity starts at 1 rather than 0.
            AddedQuantity = 1;
            // Both id lists start empty rather than null, so callers can add or look up ids
            // without a null check.
            CategoryIds = new List<int>();
            AuthorIds = new List<int>();
            SelectProductCommand = new Command(async () => await ExecuteSelectProductCommand());
        }

        /// <summary>
        /// The book's id on the server; the search list compares it with each cart item's BookId to
        /// set the cart state.
        /// </summary>
        public int ServerId { get; set; }
        public string BookThumbnailImage { get; set; }
        public string BookAuthor { get; set; }
        public decimal Price { get; set; }
        public string Description { get; set; }
        public string ISBN { get; set; }
        public string Language { get; set; }
        public bool IsNewBook { get; set; }
        public bool IsEBook { get; set; }
        public bool IsFreeBook { get; set; }
        public bool IsBestSeller { get; set; }
        public bool IsInStock { get; set; }
        public List<int> CategoryIds { get; set; }
        public List<int> AuthorIds { get; set; }

        public string BookTitle
        {
            get => bookTitle;
            set
            {
                bookTitle = value;
                OnPropertyChanged(nameof(BookTitle));
            }
        }

        public string SoldBy
        {
            get => soldBy;
            set
            {
                soldBy = value;
                OnPropertyChanged(nameof(SoldBy));
            }
        }

        public int NodeId
        {
            get => nodeId;
            set
            {
                nodeId = value;
                OnPropertyChanged(nameof(NodeId));
            }
        }

        public string AddToCartText
        {
            get => addToCartText;
            set
            {
                addToCartText = value;
                OnPropertyChanged(nameof(AddToCartText));
            }
        }

        public bool IsAddedToCart
        {
            get => isAddedToCart;
            set
            {
                isAddedToCart = value;
                OnPropertyChanged(nameof(IsAddedToCart));
            }
        }

        public int AddedQuantity
        {
            get => addedQuantity;
            set
            {
                addedQuantity = value;
                OnPropertyChanged(nameof(AddedQuantity));
            }
        }

        public Command SelectProductCommand { get; }

        private async Task ExecuteSelectProductCommand()
        {
            // Passes this item as the navigation data; there is no busy check, so each tap
            // navigates again.
            await _navigationService.NavigateToAsync<BookDetailsViewModel>(this);
        }
    }
}
