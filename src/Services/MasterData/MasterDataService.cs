using System;
using System.Threading.Tasks;
using NorvoNo.Database;
using NorvoNo.Messages;
using NorvoNo.Services.Products;
using NorvoNo.Services.Settings;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.Services.MasterData
{
    /// <summary>
    /// Answers "DownloadAuthors": fetches authors, categories and books from the shop API, replaces
    /// the stored master data with them and sends "DownloadComplete" on the main thread, also when
    /// the download failed (then MasterDataDbUpdateAt is left as it was).
    /// </summary>
    public class MasterDataService
    {
        private readonly IProductService _productService;
        private readonly INorvoNoDatabase _database;
        private readonly ISettingsService _settingsService;

        public MasterDataService(IProductService productService, INorvoNoDatabase database, ISettingsService settingsService)
        {
            _productService = productService;
            _database = database;
            _settingsService = settingsService;
        }

        public void Start()
        {
            // An async handler, so a host that counts pending async-void operations waits for the
            // download; the work itself runs off the main thread (ConfigureAwait(false)).
            MessagingCenter.Subscribe<DownloadAuthors>(this, MessageKeys.DownloadAuthors, async message =>
            {
                await DownloadAndNotify();
            });
        }

        private async Task DownloadAndNotify()
        {
            bool saved = await Download().ConfigureAwait(false);
            Device.BeginInvokeOnMainThread(() =>
            {
                // Set here, on the main thread, because the settings live in Application.Current.Properties.
                if (saved)
                {
                    _settingsService.MasterDataDbUpdateAt = DateTime.Now;
                }
                MessagingCenter.Send(new DownloadComplete(), MessageKeys.DownloadComplete);
            });
        }

        private async Task<bool> Download()
        {
            try
            {
                var authors = await _productService.GetAuthors().ConfigureAwait(false);
                var categories = await _productService.GetCategories().ConfigureAwait(false);
                var books = await _productService.GetBooks().ConfigureAwait(false);
                if (authors == null || categories == null || books == null)
                {
                    return false;
                }

                await _database.SaveMasterData(authors, categories, books).ConfigureAwait(false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
