/*
 * Fills a shelf with the signed-in user's purchased books. When online, InitializeAsync takes the
 * user id from settings and asks the profile service for the purchased entries. It then loads
 * their BookInfo records from the book store and lays them out three to a ModelPair row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using NorvoNo.DataStore;
using NorvoNo.Models;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.ViewModels
{
    public class BookShelfViewModel : ViewModelBase
    {
        private readonly ISettingsService _settingsService;
        private readonly IProfileInfoService _profileInfoService;
        private readonly IBookStore _bookStore;
        private ObservableCollection<ModelPair> modelPairs;
        private bool havePurchasedBooks;

        public BookShelfViewModel(ISettingsService settingsService,IProfileInfoService profileInfoService,IBookStore bookStore)
        {
            _settingsService = settingsService;
            _profileInfoService = profileInfoService;
            _bookStore = bookStore;
            ModelPairs = new ObservableCollection<ModelPair>();
            SelectBookCommand = new Command(async () => await ExecuteSelectBookCommand(),()=> { return !IsBusy; });
        }

        public ObservableCollection<ModelPair> ModelPairs
        {
            get => modelPairs;
            set
            {
                modelPairs = value;
                OnPropertyChanged(nameof(ModelPairs));
            }
        }

        public bool HavePurchasedBooks
        {
            get => havePurchasedBooks;
            set
            {
                havePurchasedBooks = value;
                OnPropertyChanged(nameof(HavePurchasedBooks));
            }
        }

        public Command SelectBookCommand { get; set; }

        public override async Task<bool> InitializeAsync(object navigationData)
        {
            // When offline, nothing is loaded and no alert is shown; the shelf keeps its previous
            // rows.
            if (!IsNotConnected)
            {
                IsBusy = true;
                int userId = Convert.ToInt32(_settingsService.UserId);
                await LoadPurchasedBooks(userId);
                IsBusy = false;
            }
            return await base.InitializeAsync(navigationData);
        }

        private async Task ExecuteSelectBookCommand()
        {
        }

        private async Task LoadPurchasedBooks(int userId)
        {
            IsBusy = true;
            var books = await _profileInfoService.GetPurchasedBooks(userId);
            List<int> bookIds = new List<int>();
            // Only each entry's BookId is kept, to look the books up in the book store.
            books.ForEach(f => {
                bookIds.Add(f.BookId);
            });

            List<BookInfo> booksList = new List<BookInfo>();
            // With no purchases, HavePurchasedBooks and ModelPairs are left as they were.
            if (bookIds.Count > 0)
            {
                HavePurchasedBooks = true;
                ModelPairs?.Clear();
                booksList = await _bookStore.GetBooks(bookIds);
                // Groups the books in threes and pads a short last row with nulls: 7 books give
                // rows (0,1,2), (3,4,5) and (6,null,null).
                for (int index = 0; index < booksList.Count; index += 3)
                {
                    BookInfo model1 = booksList[index];
                    BookInfo model2 = (index + 1 < booksList.Count) ? booksList[index+1] : null;
                    BookInfo model3 = (index + 2 < booksList.Count) ? booksList[index+2] : null;
                    ModelPairs.Add(new ModelPair(model1, model2, model3));
                }

                // Pads with empty rows up to four: the 7-book case gets one empty row, while 13
                // books give five rows and no padding.
                for (int i = ModelPairs.Count; i < 4; i++)
                {
                    ModelPairs.Add(new ModelPair(null, null, null));
                }
            }
            // Clears IsBusy, which InitializeAsync also clears after this returns.
            IsBusy = false;
        }
    }
}
