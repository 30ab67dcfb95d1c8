/*
 * Checks the app's book search, its details page and the rule that the cart holds books from one
 * seller, all through the simulated phone. Search types a key into the home page's "searchBox"
 * entry, completes it, and returns the search list's view model. OpenDetails taps a book by the
 * title shown in the list and returns the details view model. As the assertions show, list titles
 * are shortened to thirteen characters, such as "Salt and Ceda", while the details page holds the
 * full title. Cart contents are read straight from the shared App.CartItems.
 */
using System.Linq;
using NorvoNo.Host;
using NorvoNo.Messages;
using NorvoNo.ViewModels;
using NorvoNo.Views;
using Xamarin.Forms;
using Xunit;

namespace NorvoNo.Tests
{
    public class BookTests
    {
        private static SearchListViewModel Search(string key)
        {
            Phone.Home();
            // The entry is completed as well as filled, which submits the search.
            PhoneHost.Enter(PhoneHost.Find<Entry>("searchBox"), key, complete: true);
            return Phone.Show<SearchListView, SearchListViewModel>();
        }

        [Fact]
        public void SearchFindsBooksByNameAndByAuthor()
        {
            // A lowercase key finds the title, an author's name finds that author's three books,
            // an unmatched key finds none, and an empty key lists all twelve books.
            Assert.Equal(new[] { "Ten Little La", "The Lantern R" }, Search("lantern").ProductsList.Select(p => p.BookTitle));
            Assert.Equal(3, Search("Nadia").ProductsList.Count);
            Assert.Empty(Search("no such book").ProductsList);
            Assert.Equal(12, Search("").ProductsList.Count);
        }

        private static BookDetailsViewModel OpenDetails(string title)
        {
            Phone.Tap(title);
            return Phone.Show<BookDetailsView, BookDetailsViewModel>();
        }

        [Fact]
        public void DetailsShowTheServersBookWithDatedReviews()
        {
            Phone.Home();
            var details = OpenDetails("Salt and Ceda");
            // The details page carries the server's full title and seller, and opens on the
            // description tab.
            Assert.Equal("Salt and Cedar", details.SelectedProduct.BookTitle);
            Assert.Equal("Norvo Books", details.SelectedProduct.SoldBy);
            Assert.True(details.IsDescriptionVisible);

            // The three tabs are exclusive: showing one hides the others.
            Phone.Tap("Reviews");
            Assert.True(details.IsReviewsVisible);
            Assert.False(details.IsDescriptionVisible);
            Assert.Equal(2, details.ReviewCount);
            Assert.Contains("January 01, 2024", Phone.Screen);
            Assert.Contains("June 01, 2024", Phone.Screen);
            Phone.Tap("Book Info");
            Assert.True(details.IsBookInfoVisible);
            Assert.False(details.IsReviewsVisible);

            // Quantity starts at 1, so two taps on + give 3. Three taps on - stop at 1, never
            // going below it.
            Phone.Tap("+");
            Phone.Tap("+");
            Assert.Equal(3, details.SelectedProduct.AddedQuantity);
            Phone.Tap("-");
            Phone.Tap("-");
            Phone.Tap("-");
            Assert.Equal(1, details.SelectedProduct.AddedQuantity);
        }

        [Fact]
        public void CartTakesBooksFromOneSellerOnly()
        {
            // The first two books share a seller, so both go into the cart.
            Phone.Home();
            OpenDetails("The Lantern R");
            Phone.Tap("Add to cart");
            Phone.Tap("Home");
            var details = OpenDetails("Salt and Ceda");
            Phone.Tap("Add to cart");
            Assert.Equal(2, details.CartItemCount);

            Phone.Tap("Home");
            details = OpenDetails("The Glass Arc");
            PhoneHost.ClearAlerts();
            // A book from another seller is refused with an alert. Its button text stays unchanged
            // and the cart keeps books 1 and 2 only.
            Phone.Tap("Add to cart");
            Assert.Equal("Sorry,You cannot add this book", PhoneHost.Alerts.Single().Title);
            Assert.Equal("Add to cart", details.SelectedProduct.AddToCartText);
            Assert.Equal(new[] { 1, 2 }, App.CartItems.Select(c => c.BookId));

            Phone.Tap("Home");
            // The home page shows the cart count of 2.
            Assert.Contains("2", Phone.Screen);

            // Once the last book leaves the cart, a book of any seller goes in, and fixes the seller again.
            Phone.Tap("(cart_top_full)");
            // Removing both cart rows empties the cart, which frees the seller rule.
            Phone.Show<ShoppingCartView>();
            Phone.Tap("Remove");
            Phone.Tap("Remove");
            Phone.Tap("Home");
            details = OpenDetails("The Glass Arc");
            PhoneHost.ClearAlerts();
            Phone.Tap("Add to cart");
            Assert.Equal("Item successfully added.", PhoneHost.Alerts.Single().Message);
            Assert.Equal(1, details.CartItemCount);
            Phone.Tap("Home");
            OpenDetails("Salt and Ceda");
            PhoneHost.ClearAlerts();
            Phone.Tap("Add to cart");
            // The seller of the book just added is now the one the cart is tied to, so the earlier
            // seller's book is refused.
            Assert.Equal("Sorry,You cannot add this book", PhoneHost.Alerts.Single().Title);
        }
    }
}
