/*
 * Backs a book detail page with three sections, Description, Book Info and Reviews, shown one at a
 * time. InitializeAsync takes the ProductInfoModel passed in and fetches its details by ServerId
 * to fill the seller, node id and title. It then loads reviews by node id, builds the three
 * headings and reads the cart count. The heading command marks one heading and sets exactly one of
 * the three visibility flags. The cart and quantity commands work on SelectedProduct and on the
 * app-wide App.CartItems and App.SelectedDeliveryAgent, which keep the cart to books from a single
 * seller.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NorvoNo.Helpers;
using NorvoNo.Messages;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.Products;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorvoNo.ViewModels
{
    public class BookDetailsViewModel: ViewModelBase
    {
        private readonly IProductService _productService;
        private readonly INavigationService _navigationService;
        private readonly ISettingsService _settingService;
        private ProductInfoModel selectedProduct;
        private ObservableCollection<DetailHeadingItemModel> detailHeadings;
        private DetailHeadingItemModel selectedDetailHeadingItemModel;
        private ObservableCollection<ReviewInfoModel> reviewInfo;
        private bool isDescriptionVisible;
        private bool isbookInfoVisible;
        private bool isreviewsVisible;
        private bool isreviewsAvailable;
        private bool addToCartPanelVisible;
        private int reviewCount;
        private const string DescriptionHeaderText = "Description";
        private const string BookInfoHeaderText = "Book Info";
        private const string ReviewHeaderText = "Reviews";

        public BookDetailsViewModel(IProductService productService,
            INavigationService navigationService,
            ISettingsService settingService)
        {
            _productService = productService;
            _navigationService = navigationService;
            _settingService = settingService;
            // Description starts visible to match heading 1, which LoadMainMainHeadings marks as
            // selected.
            IsDescriptionVisible = true;
            IsBookInfoVisible = false;
            IsReviewsVisible = false;
            
            // Stays zero until LoadReviews reports a count.
            ReviewCount = 0;

            DetailHeadings = new ObservableCollection<DetailHeadingItemModel>();
            ReviewInfo = new ObservableCollection<ReviewInfoModel>();

            SelectedDetailHeadingCommand = new Command<int>(async (x) => await ExecuteSelectedDetailHeadingCommand(x),(x)=> { return !IsBusy; });
            AddReviewCommand = new Command(async () => await ExecuteAddReviewCommand(),()=> { return !IsBusy; });
            AddToCartCommand = new Command(async () => await ExecuteAddToCartCommand(), () => { return !IsBusy; });
            IncreaseQuantity = new Command<int>(async (x) => await ExecuteIncreaseQuantity(x), (x) => { return !IsBusy; });
            DecreaseQuantity = new Command<int>(async (x) => await ExecuteDecreaseQuantity(x), (x) => { return !IsBusy; });
            ViewShoppingCartCommand = new Command(async () => await ExecuteViewCartCommand(), ()=> { return !IsBusy; });
        }

        public ProductInfoModel SelectedProduct
        {
            get => selectedProduct;
            set
            {
                selectedProduct = value;
                OnPropertyChanged(nameof(SelectedProduct));
            }
        }

        public ObservableCollection<DetailHeadingItemModel> DetailHeadings
        {
            get => detailHeadings;
            set
            {
                detailHeadings = value;
                OnPropertyChanged(nameof(DetailHeadings));
            }
        }

        public DetailHeadingItemModel SelectedDetailHeadingItemModel
        {
            get => selectedDetailHeadingItemModel;
            set
            {
                selectedDetailHeadingItemModel = value;
                OnPropertyChanged(nameof(SelectedDetailHeadingItemModel));
            }
        }

        public ObservableCollection<ReviewInfoModel> ReviewInfo
        {
            get => reviewInfo;
            set
            {
                reviewInfo = value;
                OnPropertyChanged(nameof(ReviewInfo));
            }
        }

        public bool IsDescriptionVisible
        {
            get => isDescriptionVisible;
            set
            {
                isDescriptionVisible = value;
                OnPropertyChanged(nameof(IsDescriptionVisible));
            }
        }

        public bool IsBookInfoVisible
        {
            get => isbookInfoVisible;
            set
            {
                isbookInfoVisible = value;
                OnPropertyChanged(nameof(IsBookInfoVisible));
            }
        }

        public bool IsReviewsVisible
        {
            get => isreviewsVisible;
            set
            {
                isreviewsVisible = value;
                OnPropertyChanged(nameof(IsReviewsVisible));
            }
        }

        public bool IsReviewsAvailable
        {
            get => isreviewsAvailable;
            set
            {
                isreviewsAvailable = value;
                OnPropertyChanged(nameof(IsReviewsAvailable));
            }
        }

        public bool AddToCartPanelVisible
        {
            get => addToCartPanelVisible;
            set
            {
                addToCartPanelVisible = value;
                OnPropertyChanged(nameof(AddToCartPanelVisible));
            }
        }

        public int ReviewCount
        {
            get => reviewCount;
            set
            {
                reviewCount = value;
                OnPropertyChanged(nameof(ReviewCount));
            }
        }

        public Command SelectedDetailHeadingCommand { get; }
        public Command AddReviewCommand { get; }
        public Command AddToCartCommand { get; }
        public Command IncreaseQuantity { get; }
        public Command DecreaseQuantity { get; }
        public Command ViewShoppingCartCommand { get; }

        /// <summary>
        /// When offline, only an alert is shown and SelectedProduct keeps the values it arrived
        /// with. InitializeAsync still goes on to build the headings.
        /// </summary>
        private async Task LoadProductInfo()
        {
            if (IsNotConnected)
            {
                await Application.Current.MainPage.DisplayAlert("You are offline !", "Please check your internet connection", "OK");
                return;
            }

            IsBusy = true;
            int bookId = SelectedProduct.ServerId;
            // Only the first entry of the reply is read. A null reply leaves the product unchanged
            // and loads no reviews.
            var bookDetail = await _productService.BookDetails(bookId);
            if (bookDetail != null)
            {
                var book = bookDetail[0];
                SelectedProduct.SoldBy = book.SoldBy;
                // NID is the node id that reviews are keyed on. LoadReviews uses it now, and
                // AddReviewsViewModel reads it later from SelectedProduct.
                SelectedProduct.NodeId = book.NID;
                SelectedProduct.BookTitle = book.Name;
                await LoadReviews(book.NID);
            }
            // This clears IsBusy while InitializeAsync, which raised it, still has its heading and
            // cart steps to run.
            IsBusy = false;
        }

        private async Task LoadReviews(int nodeId)
        {
            var reviewResponse = await _productService.GetBookReviews(nodeId);
            // A non-null but empty list still sets IsReviewsAvailable to true, with ReviewCount 0.
            if (reviewResponse != null)
            {
                IsReviewsAvailable = true;
                // The list is rebuilt from scratch on each load, so repeated loads do not
                // duplicate reviews.
                ReviewInfo?.Clear();
                reviewResponse.ForEach(f => {
                    ReviewInfoModel model = new ReviewInfoModel();
                    model.Name = f.Name;
                    model.Subject = f.Subject;
                    // CreatedAt is Unix seconds; e.g. "86400" formats as "January 02, 1970".
                    model.CreatedAt = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(f.CreatedAt)).UtcDateTime.ToString("MMMM dd, yyyy");
                    model.Review = f.Review;
                    ReviewInfo.Add(model);
                });
                ReviewCount = reviewResponse.Count;
            }
            else
            {
                // On a null reply the list is not cleared, so reviews from an earlier load stay in
                // ReviewInfo while the count reads 0.
                IsReviewsAvailable = false;
                ReviewCount = 0;
            }
        }

        /// <summary>
        /// Builds three headings with ids 1 to 3, the values the heading command expects. Nothing
        /// is awaited, so the method completes before it returns.
        /// </summary>
        private async Task LoadMainMainHeadings()
        {
            DetailHeadings?.Clear();
            var item1 = new DetailHeadingItemModel();
            item1.HeaderName = DescriptionHeaderText;
            item1.HeaderId = 1;
            item1.IsSelected = true;
            DetailHeadings.Add(item1);
            var item2 = new DetailHeadingItemModel();
            item2.HeaderName = BookInfoHeaderText;
            item2.HeaderId = 2;
            item2.IsSelected = false;
            DetailHeadings.Add(item2);
            var item3 = new DetailHeadingItemModel();
            item3.HeaderName = ReviewHeaderText;
            item3.HeaderId = 3;
            item3.IsSelected = false;
            DetailHeadings.Add(item3);
            SelectedDetailHeadingItemModel = DetailHeadings[0];
        }

        /// <summary>
        /// headingId must be 1, 2 or 3; any other id makes FirstOrDefault return null and the next
        /// line throws. The switch matches HeaderName against the same constants used to build the
        /// headings; for example, id 2 finds "Book Info", so only IsBookInfoVisible becomes true.
        /// </summary>
        private async Task ExecuteSelectedDetailHeadingCommand(int headingId)
        {
            IsBusy = true;
            // All flags are cleared first so that exactly one heading ends up selected.
            DetailHeadings.ForEach(f => f.IsSelected = false);
            SelectedDetailHeadingItemModel = DetailHeadings.FirstOrDefault(w => w.HeaderId == headingId);
            SelectedDetailHeadingItemModel.IsSelected = true;
            switch (SelectedDetailHeadingItemModel.HeaderName)
            {
                case DescriptionHeaderText:
                    IsDescriptionVisible = true;
                    IsBookInfoVisible = false;
                    IsReviewsVisible = false;
                    break;

                case BookInfoHeaderText:
                    IsDescriptionVisible = false;
                    IsBookInfoVisible = true;
                    IsReviewsVisible = false;
                    break;

                case ReviewHeaderText:
                    IsDescriptionVisible = false;
                    IsBookInfoVisible = false;
                    IsReviewsVisible = true;
                    break;
            }
            IsBusy = false;
        }

        /// <summary>
        /// Keeps the cart to one seller. With App.SelectedDeliveryAgent "A", a book whose SoldBy is
        /// "B" is refused with an alert; when the agent is empty, any book is accepted and its
        /// seller is recorded.
        /// </summary>
        private async Task ExecuteAddToCartCommand()
        {
            var previousSelelectedVendor = App.SelectedDeliveryAgent;
            if (!string.IsNullOrEmpty(previousSelelectedVendor))
            {
                if (SelectedProduct.SoldBy != previousSelelectedVendor)
                {
                    await Application.Current.MainPage.DisplayAlert("Sorry,You cannot add this book", "Your previous book is going to deliver by "+ previousSelelectedVendor +", Please select same vendor's books.", "Ok");
                    return;
                }
            }
            App.SelectedDeliveryAgent = SelectedProduct.SoldBy;
            // The product is marked as added only once the seller check has passed.
            SelectedProduct.IsAddedToCart = true;
            SelectedProduct.AddToCartText = "Added to cart";

            // Each call appends a new cart entry; nothing here checks whether the same book is
            // already in the cart.
            AddItemsToCart addItemsToCart = new AddItemsToCart();
            addItemsToCart.ProductInfoModel = SelectedProduct;
            addItemsToCart.IsAddToCartFunction = true;
            AddRemoveCartItems(addItemsToCart);
            await Application.Current.MainPage.DisplayAlert("", "Item successfully added.", "Ok");
            // The panel is hidden only after the success alert is dismissed.
            AddToCartPanelVisible = false;
        }

        /// <summary>
        /// Copies the product into a new ShoppingCartItemModel and adds it to or removes it from
        /// App.CartItems, according to IsAddToCartFunction. It then refreshes CartItemCount from
        /// the new count.
        /// </summary>
        public void AddRemoveCartItems(AddItemsToCart addItemsToCart)
        {
            ProductInfoModel product = addItemsToCart.ProductInfoModel;
            ShoppingCartItemModel model = new ShoppingCartItemModel();

            model.BookId = product.ServerId;
            model.BookTitle = product.BookTitle;
            model.BookThumbnailImage = product.BookThumbnailImage;
            // Both the sell and list price take product.Price, so the two prices in the entry are
            // always equal.
            model.BookSellPrice = product.Price;
            model.BookListPrice = product.Price;
            // The quantity is copied at this moment; later changes to
            // SelectedProduct.AddedQuantity do not reach an entry already in the cart.
            model.AddedQuantity = product.AddedQuantity;
            model.BookAuthor = product.BookAuthor;

            if (addItemsToCart.IsAddToCartFunction)
            {
                App.CartItems.Add(model);
            }
            else
            {
                App.CartItems.Remove(model);
            }

            CartItemCount = App.CartItems.Count;
        }

        private async Task ExecuteViewCartCommand()
        {
            await _navigationService.NavigateToAsync<ShoppingCartViewModel>(App.CartItems);
        }

        /// <summary>
        /// Acts on SelectedProduct rather than on productId, and has no upper limit.
        /// </summary>
        private async Task ExecuteIncreaseQuantity(int productId)
        {
            await Task.Delay(10);
            SelectedProduct.AddedQuantity = SelectedProduct.AddedQuantity + 1;
        }

        /// <summary>
        /// The quantity never drops below 1: 3 becomes 2, and 1 stays 1.
        /// </summary>
        private async Task ExecuteDecreaseQuantity(int productId)
        {
            await Task.Delay(10);
            if (SelectedProduct.AddedQuantity > 1)
            {
                SelectedProduct.AddedQuantity = SelectedProduct.AddedQuantity - 1;
            }
        }

        /// <summary>
        /// A non-empty access token counts as signed in. Otherwise, after the alert, the user is
        /// sent to sign-in with a BookViewNavigationParam carrying FromReview and this product.
        /// </summary>
        private async Task ExecuteAddReviewCommand()
        {
            if (!string.IsNullOrEmpty(_settingService.AuthAccessToken))
            {
                await _navigationService.NavigateToAsync<AddReviewsViewModel>(SelectedProduct);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Please sign in first", "", "Ok");
                BookViewNavigationParam bookViewNavigationParam = new BookViewNavigationParam();
                bookViewNavigationParam.NavigationType = NavigationTypes.FromReview;
                bookViewNavigationParam.SelectedProduct = SelectedProduct;
                await _navigationService.NavigateToAsync<SignInViewModel>(bookViewNavigationParam);
            }
        }

        /// <summary>
        /// Order matters: SelectedProduct must be set before LoadProductInfo reads its ServerId.
        /// CartItemCount is read from the shared App.CartItems, so it includes items added
        /// elsewhere. The cast has no guard.
        /// </summary>
        public override async Task<bool> InitializeAsync(object navigationData)
        {
            IsBusy = true;
            SelectedProduct = (ProductInfoModel)navigationData;
            await LoadProductInfo();
            await LoadMainMainHeadings();
            CartItemCount = App.CartItems.Count;
            IsBusy = false;
            return await base.InitializeAsync(navigationData);
        }
    }
}
