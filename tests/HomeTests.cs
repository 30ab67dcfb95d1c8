using System.Linq;
using NorvoNo.DataStore;
using NorvoNo.ViewModels;
using NorvoNo.ViewModels.Base;
using NorvoNo.Views;
using Xunit;

namespace NorvoNo.Tests
{
    public class HomeTests
    {
        [Fact]
        public void FirstStartDownloadsTheMasterDataAndListsTheBooks()
        {
            // Whichever test runs first made the first start: it downloaded the master data.
            Phone.Start();
            Assert.NotEqual(System.DateTime.MinValue, Phone.Settings.MasterDataDbUpdateAt);
            Assert.Equal(12, Phone.Run(ViewModelLocator.Resolve<IBookStore>().GetBooks()).Count);
            Assert.Equal(4, Phone.Run(ViewModelLocator.Resolve<IAuthorStore>().GetAuthors()).Count);

            // A start after it lists the books from the local database, with no new download.
            var downloadedAt = Phone.Settings.MasterDataDbUpdateAt;
            Phone.Home();
            var home = Phone.Show<MainPageView, MainPageViewModel>();
            Assert.Equal(12, home.ProductsList.Count);
            Assert.Contains("Bedtime Tides", Phone.Screen);
            Assert.Equal(downloadedAt, Phone.Settings.MasterDataDbUpdateAt);

            // A start that downloads the master data, as the first one does, ends with pull to refresh enabled.
            Phone.Settings.MasterDataDbUpdateAt = System.DateTime.MinValue;
            Phone.Home();
            Assert.NotEqual(System.DateTime.MinValue, Phone.Settings.MasterDataDbUpdateAt);
            Assert.True(NorvoNo.Host.PhoneHost.FindAll<Xamarin.Forms.RefreshView>().Single().IsEnabled);
        }

        [Fact]
        public void HeadingsAndLettersFilterTheBooks()
        {
            Phone.Home();
            var home = Phone.Show<MainPageView, MainPageViewModel>();
            Assert.Equal(new[] { "Any", "Children", "Fiction", "History", "Science" }, home.SecondaryHeaderMenuItems.Select(s => s.MenuItemName));
            // The end of a master data download loads the home page's data a second time.
            Phone.Run(home.IntitiateData());

            Phone.Tap("History");
            Assert.Equal(new[] { "Maps of Forgo", "Rivers of the", "Stone, Bronze" }, home.ProductsList.Select(p => p.BookTitle));

            Phone.Tap("Authors");
            Assert.Equal("Authors", home.SubHeadingTitle);
            Assert.Equal(new[] { "Any", "Amara Velde", "Felix Harrowgate", "Nadia Okonwe", "Tobin Marsh" }, home.SecondaryHeaderMenuItems.Select(s => s.MenuItemName));
            Phone.Tap("Nadia Okonwe");
            Assert.Equal(3, home.ProductsList.Count);
            Assert.All(home.ProductsList, p => Assert.Equal("Nadia Okonwe", p.BookAuthor));
            Phone.Tap("Any");
            Assert.Equal(12, home.ProductsList.Count);

            // The letters of the filter panel narrow the menu to the names that start with one.
            home.MainFilterCommand.Execute(null);
            NorvoNo.Host.PhoneHost.RunUntilIdle();
            Phone.Tap("T");
            Assert.Equal(new[] { "Tobin Marsh" }, home.SecondaryHeaderMenuItems.Select(s => s.MenuItemName));
        }
    }
}
