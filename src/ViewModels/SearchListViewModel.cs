/*
 * Filters the locally stored books by a search key and shows the matches as product items.
 * InitializeAsync keeps the key it is given and loads once. RefreshCommand reloads with the same
 * key and holds IsRefreshing true while it does. Each load reads every stored book, clears the
 * list and rebuilds it, marking which books are already in the app-wide cart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NorvoNo.DataStore;
using NorvoNo.Models;
using NorvoNo.Services.Navigation;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    /// <summary>
    /// View model for the search results: the stored books whose name or author contains the key
    /// the header sent; an empty key lists every book.
    /// </summary>
    public class SearchListViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IBookStore _bookStore;
        private string _searchKey;

        private ObservableCollection<ProductInfoModel> productsList;
        public ObservableCollection<ProductInfoModel> ProductsList
        {
            get => productsList;
            set
            {
                productsList = value;
                OnPropertyChanged(nameof(ProductsList));
            }
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public Command RefreshCommand { get; }

        public SearchListViewModel(INavigationService navigationService, IBookStore bookStore)
        {
            _navigationService = navigationService;
            _bookStore = bookStore;
            ProductsList = new ObservableCollection<ProductInfoModel>();
            RefreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => !IsBusy);
        }

        private async Task ExecuteRefreshCommand()
        {
            IsRefreshing = true;
            await LoadProducts();
            IsRefreshing = false;
        }

        private async Task LoadProducts()
        {
            IsBusy = true;
            // Null becomes empty and surrounding spaces are trimmed. An empty key matches every
            // book whose name or author is not null, since IndexOf with an empty string returns 0.
            var key = (_searchKey ?? string.Empty).Trim();
            List<BookInfo> books = await _bookStore.GetBooks();
            // Cleared only after the books arrive, so the old results stay visible while the store
            // is read.
            ProductsList.Clear();
            books.Where(f => Matches(f.Name, key) || Matches(f.AuthorName, key)).ToList().ForEach(f =>
            {
                // Built as the home page builds its items, so a tap opens the same details.
                var inCart = App.CartItems.Any(w => w.BookId == f.ServerId);
                // Titles longer than 13 characters are cut: "The Great Gatsby" shows as "The Great
                // Gat". Price is divided by 100 and rounded to two places, so 1299 becomes 12.99,
                // while IsFreeBook tests the undivided value. Any Type other than "Print" counts
                // as an e-book, and the two flags are true only for the exact lowercase "yes".
                ProductsList.Add(new ProductInfoModel(_navigationService)
                {
                    BookThumbnailImage = f.BookImageUrl,
                    BookTitle = f.Name.Length > 13 ? f.Name.Substring(0, 13) : f.Name,
                    BookAuthor = f.AuthorName,
                    ServerId = f.ServerId,
                    Price = Math.Round(Convert.ToDecimal(f.Price) / 100M, 2),
                    Description = f.Discription,
                    ISBN = f.ISBN,
                    Language = f.Language,
                    SoldBy = f.SoldBy,
                    NodeId = f.NodeId,
                    AddToCartText = inCart ? "Added to cart" : "Add to cart",
                    IsAddedToCart = inCart,
                    IsNewBook = f.IsNewBook == "yes",
                    IsEBook = f.Type != "Print",
                    IsFreeBook = Convert.ToDecimal(f.Price) <= 0M,
                    IsBestSeller = f.IsBestseller == "yes",
                    IsInStock = Convert.ToInt32(f.ItemQuantity) > 0
                });
            });
            IsBusy = false;
        }

        private static bool Matches(string text, string key)
        {
            // A case-insensitive, culture-independent substring test; a null text never matches.
            return text != null && text.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public override async Task<bool> InitializeAsync(object navigationData)
        {
            // Missing or non-string navigation data gives a null key, which lists all books.
            _searchKey = navigationData as string;
            await LoadProducts();
            return await base.InitializeAsync(navigationData);
        }
    }
}
