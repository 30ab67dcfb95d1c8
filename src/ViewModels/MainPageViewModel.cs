/*
 * Backs the main book-browsing page. It loads three fixed headings (Categories, Authors,
 * Bestselling), a secondary menu of categories or authors from the stores, and every stored book.
 * It then narrows the shown books by the chosen category or author. AllBooksResponseList keeps
 * every loaded book, and ProductsList holds the subset on screen, refilled from the former on each
 * filter. The selected main heading decides how secondary-menu taps and letter taps are handled.
 * IntitiateData, run from InitializeAsync, must come first, since it sets the selected heading,
 * KeyLetters and both book lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NorvoNo.DataStore;
using NorvoNo.Helpers;
using NorvoNo.Messages;
using NorvoNo.Models;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.Products;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorvoNo.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        private readonly IProductService _productService;
        private readonly INavigationService _navigationService;
        private readonly IAuthorStore _authorStore;
        private readonly ICategoryStore _categoryStore;
        private readonly IBookStore _bookStore;

        private ObservableCollection<MainHeadingItemModel> mainHeadings;
        public ObservableCollection<MainHeadingItemModel> MainHeadings
        {
            get => mainHeadings;
            set
            {
                mainHeadings = value;
                OnPropertyChanged(nameof(MainHeadings));
            }
        }

        private ObservableCollection<SecondaryHeaderMenuItemModel> secondaryHeaderMenuItems;
        public ObservableCollection<SecondaryHeaderMenuItemModel> SecondaryHeaderMenuItems
        {
            get => secondaryHeaderMenuItems;
            set
            {
                secondaryHeaderMenuItems = value;
                OnPropertyChanged(nameof(SecondaryHeaderMenuItems));
            }
        }

        private ObservableCollection<CategoryItemModel> categoryItems;
        public ObservableCollection<CategoryItemModel> CategoryItems
        {
            get => categoryItems;
            set
            {
                categoryItems = value;
                OnPropertyChanged(nameof(CategoryItems));
            }
        }

        private ObservableCollection<AuthorItemModel> authors;
        public ObservableCollection<AuthorItemModel> Authors
        {
            get => authors;
            set
            {
                authors = value;
                OnPropertyChanged(nameof(Authors));
            }
        }

        private CategoryItemModel selectedCategoryItemModel;
        public CategoryItemModel SelectedCategoryItemModel
        {
            get => selectedCategoryItemModel; set
            {
                selectedCategoryItemModel = value;
                OnPropertyChanged(nameof(SelectedCategoryItemModel));
            }
        }

        /// <summary>
        /// Its HeaderName is parsed back into HeaderTypes by the secondary-menu and letter
        /// handlers, so it must be set before either runs; LoadMainMainHeadings sets it to the
        /// first heading.
        /// </summary>
        private MainHeadingItemModel selectedMainHeadingItemModel;
        public MainHeadingItemModel SelectedMainHeadingItemModel
        {
            get => selectedMainHeadingItemModel; set
            {
                selectedMainHeadingItemModel = value;
                OnPropertyChanged(nameof(SelectedMainHeadingItemModel));
            }
        }

        private SecondaryHeaderMenuItemModel selectedSecondaryHeaderMenuItemModel;
        public SecondaryHeaderMenuItemModel SelectedSecondaryHeaderMenuItemModel
        {
            get => selectedSecondaryHeaderMenuItemModel; set
            {
                selectedSecondaryHeaderMenuItemModel = value;
                OnPropertyChanged(nameof(SelectedSecondaryHeaderMenuItemModel));
            }
        }

        /// <summary>
        /// Books currently shown; FillItems and each filter method clear and refill it with the
        /// same item instances held in AllBooksResponseList.
        /// </summary>
        private ObservableCollection<ProductInfoModel> productsList;
        public ObservableCollection<ProductInfoModel> ProductsList
        {
            get => productsList; set
            {
                productsList = value;
                OnPropertyChanged(nameof(ProductsList));
            }
        }

        /// <summary>
        /// Every book built by FillItems and never filtered. The category and author filters copy
        /// from it into ProductsList, and a filter id of 0 restores the full set.
        /// </summary>
        private List<ProductInfoModel> allBooksResponseList;
        public List<ProductInfoModel> AllBooksResponseList
        {
            get => allBooksResponseList;
            set
            {
                allBooksResponseList = value;
                OnPropertyChanged(nameof(AllBooksResponseList));
            }
        }

        /// <summary>
        /// Set by MainFilterCommand, cleared by CloseMainHeadingFilter and again after any
        /// secondary-menu selection.
        /// </summary>
        private bool ismainHeadingFilter;
        public bool IsMainHeadingFilter
        {
            get => ismainHeadingFilter;
            set
            {
                ismainHeadingFilter = value;
                OnPropertyChanged(nameof(IsMainHeadingFilter));
            }
        }

        /// <summary>
        /// Set by SubFilterCommand, cleared by CloseSubHeadingFilter and again after any
        /// secondary-menu selection.
        /// </summary>
        private bool isSubHeadingFilter;
        public bool IsSubHeadingFilter
        {
            get => isSubHeadingFilter;
            set
            {
                isSubHeadingFilter = value;
                OnPropertyChanged(nameof(IsSubHeadingFilter));
            }
        }

        private string subHeadingTitle;
        public string SubHeadingTitle
        {
            get => subHeadingTitle; set
            {
                subHeadingTitle = value;
                OnPropertyChanged(nameof(SubHeadingTitle));
            }
        }

        /// <summary>
        /// Null until IntitiateData builds the A–Z list, so ExecuteLetterSelected depends on
        /// initialization having run.
        /// </summary>
        private List<KeyLettersModel> keyLetters;
        public List<KeyLettersModel> KeyLetters
        {
            get => keyLetters;
            set
            {
                keyLetters = value;
                OnPropertyChanged(nameof(KeyLetters));
            }
        }

        /// <summary>
        /// The heading and secondary-menu commands take integer ids; LetterSelected takes the
        /// letter as a string.
        /// </summary>
        public Command SelectedSecondaryMenuItemCommand { get; }

        public Command SelectedCategoryCommand { get; }

        public Command SelectedHeadingCommand { get; }

        public Command SelectedFilterHeadingCommand { get; }

        public Command MainFilterCommand { get; }
        public Command SubFilterCommand { get; }
        public Command CloseMainHeadingFilter { get; }
        public Command CloseSubHeadingFilter { get; }
        public Command LetterSelected { get; }

        public Command RefreshCommand { get; }

        public Command ViewShoppingCartCommand { get; }

        public MainPageViewModel(IProductService productService,
            INavigationService navigationService, IAuthorStore authorStore, ICategoryStore categoryStore, IBookStore bookStore)
        {
            _productService = productService;
            _navigationService = navigationService;
            _authorStore = authorStore;
            _categoryStore = categoryStore;
            _bookStore = bookStore;
            // Collections start empty rather than null, because the loaders and filters call Add
            // on them directly after clearing.
            MainHeadings = new ObservableCollection<MainHeadingItemModel>();
            SecondaryHeaderMenuItems = new ObservableCollection<SecondaryHeaderMenuItemModel>();
            CategoryItems = new ObservableCollection<CategoryItemModel>();
            Authors = new ObservableCollection<AuthorItemModel>();
            ProductsList = new ObservableCollection<ProductInfoModel>();
            AllBooksResponseList = new List<ProductInfoModel>();
            IsMainHeadingFilter = false;
            IsSubHeadingFilter = false;
            // Matches the Categories heading that LoadMainMainHeadings selects first.
            SubHeadingTitle = "Categories";
            // Every command's can-execute reads IsBusy, so each change of IsBusy re-evaluates them
            // (see below), and controls bound while busy enable again once it ends.
            SelectedHeadingCommand = new Command<int>(async (x) => await ExecuteSelectedHeadingCommand(x), (x) => !IsBusy);
            SelectedFilterHeadingCommand = new Command<int>(async (x) => await ExecuteSelectedFilterHeadingCommand(x), (x) => !IsBusy);
            SelectedSecondaryMenuItemCommand = new Command<int>(async (x) => await ExecuteSelectedSecondaryMenuItemCommand(x), (x) => !IsBusy);
            MainFilterCommand = new Command(async () => await ExecuteMainFilterCommand(), () => !IsBusy);
            SubFilterCommand = new Command(async () => await ExecuteSubFilterCommand(), () => !IsBusy);
            CloseMainHeadingFilter = new Command(async () => await ExecuteCloseMainHeadingFilter(), () => !IsBusy);
            CloseSubHeadingFilter = new Command(async () => await ExecuteCloseSubHeadingFilter(), () => !IsBusy);
            LetterSelected = new Command<string>(async (x) => await ExecuteLetterSelected(x), (x) => !IsBusy);
            RefreshCommand = new Command(async () => await ExecuteRefreshCommand(), () => !IsBusy);
            ViewShoppingCartCommand = new Command(async () => await ExecuteViewCartCommand(), () => !IsBusy);
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IsBusy))
                    new[] { SelectedHeadingCommand, SelectedFilterHeadingCommand, SelectedSecondaryMenuItemCommand, MainFilterCommand, SubFilterCommand,
                        CloseMainHeadingFilter, CloseSubHeadingFilter, LetterSelected, RefreshCommand, ViewShoppingCartCommand }.ForEach(command => command.ChangeCanExecute());
            };

            // Runs synchronously inside the constructor and may leave IsBusy set while the
            // master-data download is requested.
            DownloadMasterDataBackground();
        }

        /// <summary>
        /// Rebuilds the secondary menu for the Categories heading. A selected "Any" entry with id 0
        /// comes first, then one unselected entry per stored category, keyed by its server id. A
        /// null result from the store leaves only "Any".
        /// </summary>
        private async Task LoadHomeCategories()
        {
            List<CategoryInfo> getCategories = await _categoryStore.GetCategories();
            SecondaryHeaderMenuItems?.Clear();
            SecondaryHeaderMenuItemModel secondaryHeaderMenuItemModel = new SecondaryHeaderMenuItemModel();
            secondaryHeaderMenuItemModel.MenuItemName = "Any";
            secondaryHeaderMenuItemModel.MenuItemId = 0;
            secondaryHeaderMenuItemModel.IsSelected = true;
            SecondaryHeaderMenuItems.Add(secondaryHeaderMenuItemModel);
            if (getCategories != null)
                getCategories.ForEach(f =>
                {
                    var secondaryHeaderMenuItem = new SecondaryHeaderMenuItemModel()
                    {
                        MenuItemId = f.ServerId,
                        MenuItemName = f.CategoryName,
                        IsSelected = false
                    };
                    SecondaryHeaderMenuItems.Add(secondaryHeaderMenuItem);
                });
        }

        /// <summary>
        /// Same shape as LoadHomeCategories, built from the author store: "Any" with id 0 and
        /// selected, then one entry per author.
        /// </summary>
        private async Task LoadAllAuthors()
        {
            List<AuthorInfo> getAuthors = await _authorStore.GetAuthors();
            SecondaryHeaderMenuItems?.Clear();
            SecondaryHeaderMenuItemModel secondaryHeaderMenuItemModel = new SecondaryHeaderMenuItemModel();
            secondaryHeaderMenuItemModel.MenuItemName = "Any";
            secondaryHeaderMenuItemModel.MenuItemId = 0;
            secondaryHeaderMenuItemModel.IsSelected = true;
            SecondaryHeaderMenuItems.Add(secondaryHeaderMenuItemModel);
            if (getAuthors != null)
                getAuthors.ForEach(f =>
                {
                    var secondaryHeaderMenuItem = new SecondaryHeaderMenuItemModel()
                    {
                        MenuItemId = f.ServerId,
                        MenuItemName = f.AuthorName,
                        IsSelected = false
                    };
                    SecondaryHeaderMenuItems.Add(secondaryHeaderMenuItem);
                });
        }

        /// <summary>
        /// Fills the three fixed headings with ids 1 to 3. HeaderName holds the HeaderTypes name as
        /// text, so the handlers can parse it back. Categories starts selected and becomes
        /// SelectedMainHeadingItemModel; nothing is awaited here.
        /// </summary>
        private async Task LoadMainMainHeadings()
        {
            MainHeadings?.Clear();
            MainHeadingItemModel mainHeadingItemModel = new MainHeadingItemModel();
            mainHeadingItemModel.HeaderName = HeaderTypes.Categories.ToString();
            mainHeadingItemModel.HeaderId = 1;
            mainHeadingItemModel.IsSelected = true;
            MainHeadings.Add(mainHeadingItemModel);
            mainHeadingItemModel = new MainHeadingItemModel()
            {
                HeaderName = HeaderTypes.Authors.ToString(),
                HeaderId = 2,
                IsSelected = false
            };
            MainHeadings.Add(mainHeadingItemModel);
            mainHeadingItemModel = new MainHeadingItemModel()
            {
                HeaderName = HeaderTypes.Bestselling.ToString(),
                HeaderId = 3,
                IsSelected = false
            };
            MainHeadings.Add(mainHeadingItemModel);
            SelectedMainHeadingItemModel = MainHeadings[0];
        }

        /// <summary>
        /// Marks only the heading with the given id as selected. It then reloads the secondary menu
        /// and sets SubHeadingTitle for Categories or Authors, while Bestselling changes neither.
        /// For example, id 2 selects Authors, loads the author menu with "Any" first and sets the
        /// title to "Authors".
        /// </summary>
        async Task ExecuteSelectedHeadingCommand(int headingId)
        {
            IsBusy = true;
            MainHeadings.ForEach(f => { f.IsSelected = false; });
            SelectedMainHeadingItemModel = MainHeadings.FirstOrDefault(w => w.HeaderId == headingId);
            SelectedMainHeadingItemModel.IsSelected = true;
            // HeaderName was produced by HeaderTypes.ToString, so this parse maps it back to the
            // same enum value.
            Enum.TryParse(SelectedMainHeadingItemModel.HeaderName, out HeaderTypes currentHeaderName);
            switch (currentHeaderName)
            {
                case HeaderTypes.Categories:
                    await LoadHomeCategories();
                    SubHeadingTitle = "Categories";
                    break;

                case HeaderTypes.Authors:
                    await LoadAllAuthors();
                    SubHeadingTitle = "Authors";
                    break;

                case HeaderTypes.Bestselling:

                    break;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Same heading switch as ExecuteSelectedHeadingCommand, except that SubHeadingTitle is
        /// left unchanged.
        /// </summary>
        async Task ExecuteSelectedFilterHeadingCommand(int headingId)
        {
            IsBusy = true;
            MainHeadings.ForEach(f => { f.IsSelected = false; });
            SelectedMainHeadingItemModel = MainHeadings.FirstOrDefault(w => w.HeaderId == headingId);
            SelectedMainHeadingItemModel.IsSelected = true;
            Enum.TryParse(SelectedMainHeadingItemModel.HeaderName, out HeaderTypes currentHeaderName);
            switch (currentHeaderName)
            {
                case HeaderTypes.Categories:
                    await LoadHomeCategories();
                    break;

                case HeaderTypes.Authors:
                    await LoadAllAuthors();
                    break;

                case HeaderTypes.Bestselling:

                    break;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Selects only the tapped secondary entry and filters books by its id according to the
        /// current main heading. It then clears both filter flags. Under Bestselling the book list
        /// is not changed.
        /// </summary>
        async Task ExecuteSelectedSecondaryMenuItemCommand(int menuItemId)
        {
            IsBusy = true;
            SecondaryHeaderMenuItems.ForEach(f => { f.IsSelected = false; });
            SelectedSecondaryHeaderMenuItemModel = SecondaryHeaderMenuItems.FirstOrDefault(w => w.MenuItemId == menuItemId);
            SelectedSecondaryHeaderMenuItemModel.IsSelected = true;
            Enum.TryParse(SelectedMainHeadingItemModel.HeaderName, out HeaderTypes currentHeaderName);
            switch (currentHeaderName)
            {
                case HeaderTypes.Categories:
                    await ExecuteFilterCategoryCommand(menuItemId);
                    break;

                case HeaderTypes.Authors:
                    await ExecuteFilterAuthorCommand(menuItemId);
                    break;

                case HeaderTypes.Bestselling:
                    break;
            }
            IsMainHeadingFilter = false;
            IsSubHeadingFilter = false;
            IsBusy = false;
        }

        /// <summary>
        /// Id 0, the "Any" entry, copies every book back; any other id keeps the books whose
        /// CategoryIds contain it. For example, id 5 against books with CategoryIds {2,5} and {3}
        /// shows only the first.
        /// </summary>
        private async Task ExecuteFilterCategoryCommand(int categoryId)
        {
            // Awaiting the short delay returns control to the caller before the list is rebuilt.
            await Task.Delay(10);
            if (categoryId != 0)
            {
                var filteredProducts = AllBooksResponseList.Where(w => w.CategoryIds.Contains(categoryId)).ToList();
                ProductsList?.Clear();
                filteredProducts.ForEach(ProductsList.Add);
            }
            else
            {
                var allProducts = AllBooksResponseList.ToList();
                ProductsList?.Clear();
                allProducts.ForEach(ProductsList.Add);
            }
        }

        /// <summary>
        /// Same rule as ExecuteFilterCategoryCommand applied to AuthorIds. FillItems records only
        /// each book's first author there, so a book is matched only by that author.
        /// </summary>
        private async Task ExecuteFilterAuthorCommand(int authorId)
        {
            await Task.Delay(10);
            if (authorId != 0)
            {
                var filteredProducts = AllBooksResponseList.Where(w => w.AuthorIds.Contains(authorId)).ToList();
                ProductsList?.Clear();
                filteredProducts.ForEach(ProductsList.Add);
            }
            else
            {
                var allProducts = AllBooksResponseList.ToList();
                ProductsList?.Clear();
                allProducts.ForEach(ProductsList.Add);
            }
        }

        /// <summary>
        /// Completes synchronously, since nothing is awaited; the same holds for the three flag
        /// handlers below.
        /// </summary>
        private async Task ExecuteMainFilterCommand()
        {
            IsMainHeadingFilter = true;
        }

        private async Task ExecuteSubFilterCommand()
        {
            IsSubHeadingFilter = true;
        }

        private async Task ExecuteCloseMainHeadingFilter()
        {
            IsMainHeadingFilter = false;
        }

        private async Task ExecuteCloseSubHeadingFilter()
        {
            IsSubHeadingFilter = false;
        }

        /// <summary>
        /// Reads every book from the book store and rebuilds both lists through FillItems.
        /// </summary>
        private async Task LoadProducts()
        {
            var getProducts = await _bookStore.GetBooks();
            FillItems(getProducts);
        }

        /// <summary>
        /// Builds display models from stored books and replaces the contents of both ProductsList
        /// and AllBooksResponseList with them.
        /// </summary>
        private void FillItems(List<BookInfo> productsList)
        {
            ProductsList?.Clear();
            AllBooksResponseList?.Clear();
            if (productsList != null)
            {
                // A book counts as in the cart when any App.CartItems entry has a BookId equal to
                // its ServerId. That sets both the button text and IsAddedToCart.
                var cartItems = App.CartItems;
                productsList.ForEach(f =>
                {
                    var inCart = cartItems.Any(w => w.BookId == f.ServerId);
                    // Titles longer than 13 characters are cut, so "The Great Gatsby" becomes "The
                    // Great Gat". Price is divided by 100 and rounded to two places, so 1999
                    // becomes 19.99. IsNewBook and IsBestSeller are true only for the exact text
                    // "yes", IsEBook for any Type except "Print", IsFreeBook for a price of zero
                    // or less, and IsInStock for a quantity above zero.
                    var product = new ProductInfoModel(_navigationService)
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
                        IsNewBook = f.IsNewBook == "yes" ? true : false,
                        IsEBook = f.Type == "Print" ? false : true,
                        IsFreeBook = Convert.ToDecimal(f.Price) > 0M ? false : true,
                        IsBestSeller = f.IsBestseller == "yes" ? true : false,
                        IsInStock = Convert.ToInt32(f.ItemQuantity) > 0 ? true : false
                    };

                    // One id per entry of the book's Categories, read by the category filter.
                    product.CategoryIds = new List<int>();
                    f.Categories.ForEach(c =>
                    {
                        product.CategoryIds.Add(c.CategoryInfoServerId);
                    });

                    product.AuthorIds = new List<int>();
                    // Only the first AuthorsInfo entry is recorded, so each book needs at least
                    // one author entry.
                    product.AuthorIds.Add(f.AuthorsInfo[0].AuthorInfoServerId);
                    // The same instance goes into both lists, so a change to a shown product is
                    // also seen in the master list.
                    ProductsList.Add(product);
                    AllBooksResponseList.Add(product);
                });
            }
        }

        /// <summary>
        /// Highlights only the tapped letter. It then replaces the secondary menu with the
        /// categories or authors the store returns for that letter, and unlike the heading loaders
        /// it adds no "Any" entry. Under Bestselling only the highlight changes.
        /// </summary>
        async Task ExecuteLetterSelected(string letter)
        {
            IsBusy = true;
            await Task.Delay(10);
            KeyLetters.ForEach(c =>
            {
                c.IsSelectedLetter = false;
                // This second assignment sets the final value, so only the entry whose Letter
                // equals the argument ends selected.
                c.IsSelectedLetter = c.Letter == letter ? true : false;
            });

            Enum.TryParse(SelectedMainHeadingItemModel.HeaderName, out HeaderTypes currentHeaderName);
            switch (currentHeaderName)
            {
                case HeaderTypes.Categories:
                    List<CategoryInfo> getCategories = await _categoryStore.GetCategories(letter);
                    SecondaryHeaderMenuItems?.Clear();
                    getCategories.ForEach(f =>
                    {
                        var secondaryHeaderMenuItem = new SecondaryHeaderMenuItemModel()
                        {
                            MenuItemId = f.ServerId,
                            MenuItemName = f.CategoryName,
                            IsSelected = false
                        };
                        SecondaryHeaderMenuItems.Add(secondaryHeaderMenuItem);
                    });
                    break;
                case HeaderTypes.Authors:
                    List<AuthorInfo> getAuthors = await _authorStore.GetAuthors(letter);
                    SecondaryHeaderMenuItems?.Clear();
                    getAuthors.ForEach(f =>
                    {
                        var secondaryHeaderMenuItem = new SecondaryHeaderMenuItemModel()
                        {
                            MenuItemId = f.ServerId,
                            MenuItemName = f.AuthorName,
                            IsSelected = false
                        };
                        SecondaryHeaderMenuItems.Add(secondaryHeaderMenuItem);
                    });
                    break;

                case HeaderTypes.Bestselling:

                    break;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Returns at once when a master-data update time is recorded and the author store already
        /// has entries; the author count is read by blocking on GetAuthors run on the thread pool.
        /// Otherwise it sets IsBusy, leaves it true here, and sends a DownloadAuthors message
        /// through MessagingCenter under MessageKeys.DownloadAuthors.
        /// </summary>
        private void DownloadMasterDataBackground()
        {
            if (SettingsService.MasterDataDbUpdateAt != DateTime.MinValue && Task.Run(() => _authorStore.GetAuthors()).Result.Count > 0)
                return;
            IsBusy = true;
            MessagingCenter.Send<DownloadAuthors>(new DownloadAuthors(), MessageKeys.DownloadAuthors);
        }

        /// <summary>
        /// Only holds IsBusy for 100 ms, which disables and re-enables every command; no data is
        /// reloaded.
        /// </summary>
        async Task ExecuteRefreshCommand()
        {
            IsBusy = true;
            await Task.Delay(100);
            IsBusy = false;
        }

        /// <summary>
        /// Passes App.CartItems as the navigation data for the cart page.
        /// </summary>
        private async Task ExecuteViewCartCommand()
        {
            await _navigationService.NavigateToAsync<ShoppingCartViewModel>(App.CartItems);
        }

        /// <summary>
        /// Does nothing when IsNotConnected is true. After loading, IsBusy is cleared only if a
        /// master-data update time is recorded; otherwise it stays true.
        /// </summary>
        public override async Task<bool> InitializeAsync(object navigationData)
        {
            if (!IsNotConnected)
            {
                IsBusy = true;
                await IntitiateData();
                if (SettingsService.MasterDataDbUpdateAt != DateTime.MinValue)
                {
                    IsBusy = false;
                }
            }
            return await base.InitializeAsync(navigationData);
        }

        /// <summary>
        /// The order matters. Headings load first so SelectedMainHeadingItemModel is set, then the
        /// Categories menu, then the books, and the A–Z letters come last with A preselected.
        /// </summary>
        public async Task IntitiateData()
        {
            await LoadMainMainHeadings();
            await LoadHomeCategories();
            await LoadProducts();
            KeyLetters = ("ABCDEFGHIJKLMNOPQRSTUVWXYZ").ToList().Select(c => new KeyLettersModel() { Letter = c.ToString(), IsSelectedLetter = c == 'A' ? true : false }).ToList();
        }
    }

}
