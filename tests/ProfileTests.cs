/*
 * Tests that drive the app through the shared Phone helper as a user would. Each test resets to a
 * home page, signed in or not, taps elements by their visible text, waits for a page type, and
 * then checks both the page's view model and the text on screen. They also check what landed in
 * the stub shop's data. All tests share one phone and one stub server, run one at a time. Tests
 * that add addresses or orders sign up a fresh user through NewUser, so their changes do not reach
 * the seeded reader.
 */
using System;
using System.Linq;
using NorvoNo.Host;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.Order;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.ViewModels;
using NorvoNo.ViewModels.Base;
using NorvoNo.Views;
using Xamarin.Forms;
using Xunit;

namespace NorvoNo.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void ProfileShowsTheUserAndDefaultAddressAndOpensTheAddressBook()
        {
            Phone.HomeSignedIn();
            Phone.Tap("Profile");
            var profile = Phone.Show<MyProfileView, MyProfileViewModel>();
            Assert.Equal("reader", profile.UserInfoModel.UserName);
            Assert.Contains("Alex Morgan", Phone.Screen);
            Assert.Contains("12 Station Road", Phone.Screen);
            Assert.Contains("Kandy", Phone.Screen);
            Assert.DoesNotContain("You haven't default address", Phone.Screen);

            Phone.Tap("My Address Book");
            var book = Phone.Show<ChangeDeliveryAddressView, ChangeDeliveryAddressViewModel>();
            // The seeded reader has exactly one address, with id 1, so a change to the seed data
            // breaks this check.
            Assert.Equal(new[] { 1 }, book.AllDeliveryAddresses.Select(a => a.AddressId));

            // NewUser uses the name as the password, and a user just signed up has no address, so
            // the profile shows the no-default message.
            string name = Phone.NewUser();
            Phone.HomeSignedIn(name, name);
            Phone.Tap("Profile");
            profile = Phone.Show<MyProfileView, MyProfileViewModel>();
            Assert.Equal(name, profile.UserInfoModel.UserName);
            Assert.Contains("You haven't default address", Phone.Screen);
        }

        [Fact]
        public void ContactUsSendsTheMessageToTheShop()
        {
            Phone.HomeSignedIn();
            Phone.Tap("Profile");
            Phone.Show<MyProfileView>();
            Phone.Tap("Contact Us");
            var contact = Phone.Show<SendEmailView, SendEmailViewModel>();
            Phone.Type("Your Name", "Alex Morgan");
            Phone.Type("Your Email", "reader@example.com");
            Phone.Type("Subject", "Missing page");
            Phone.Type("Your Message", "Page 40 of my copy is blank.");
            // Alerts are cleared first so that Single sees only the alert raised by this submit.
            PhoneHost.ClearAlerts();
            Phone.Tap("Submit");
            Assert.Equal("Thank you", PhoneHost.Alerts.Single().Title);
            Assert.Contains(new Stubs.Server.ContactMessage("Alex Morgan", "reader@example.com", "Missing page", "Page 40 of my copy is blank."), Phone.Shop.ContactMessages);
            // A successful send empties the form, so the second Submit below sends an empty
            // subject and message.
            Assert.Empty(contact.EmailSubject);

            // The shop refuses a message with no subject and no text: the user is told so.
            int count = Phone.Shop.ContactMessages.Count;
            PhoneHost.ClearAlerts();
            Phone.Tap("Submit");
            Assert.Equal("Error", PhoneHost.Alerts.Single().Title);
            // The unchanged count shows that the refused message was not stored by the shop.
            Assert.Equal(count, Phone.Shop.ContactMessages.Count);
        }

        [Fact]
        public void NotificationsListTheUsersNotifications()
        {
            Phone.HomeSignedIn();
            Phone.Tap("Notifications");
            var notifications = Phone.Show<NotificationView, NotificationViewModel>();
            // The test pins the order in which the view model lists the notifications.
            Assert.Equal(new[] { "Ten percent off history", "Order 1 delivered", "New from Amara Velde" },
                notifications.NotificationItems.Select(n => n.NotificationTitle));
            // The screen text is matched exactly, including the spacing between the notification
            // type and its title.
            Assert.Contains("Offer    Ten percent off history", Phone.Screen);
            Assert.Contains("All history books are ten percent off this month.", Phone.Screen);
            Assert.Contains("Expire date: 2030-12-31", Phone.Screen);
        }

        [Fact]
        public void BookshelfShowsPurchasedBooksInRowsOfThree()
        {
            string name = Phone.NewUser();
            Phone.HomeSignedIn(name, name);
            Phone.Tap("Bookshelf");
            var shelf = Phone.Show<BookShelfView, BookShelfViewModel>();
            Assert.False(shelf.HavePurchasedBooks);
            Assert.Contains("You haven't purchased books", Phone.Screen);

            // An order of four books, paid.
            int userId = Convert.ToInt32(Phone.Settings.UserId);
            // The address and order are made through the app's services rather than its pages, and
            // the order needs an address id for billing and shipping.
            var address = Phone.Run(ViewModelLocator.Resolve<IProfileInfoService>().CreateNewAddress(new UserAddressModel
            {
                UserId = Phone.Settings.UserId, AddressType = Helpers.AddressType.billing, Fullname = name, Address1 = "1 Shelf Lane", Locality = "Kandy", IsDefault = true
            }));
            var order = Phone.Run(ViewModelLocator.Resolve<IOrderInfoService>().CreateOrder(new CreateOrderInfoModel
            {
                UserId = userId,
                Products = new[] { 1, 2, 3, 4 }.Select(id => new ProductInfoToPayment { pid = id, qty = 1 }).ToList(),
                BillingAddId = address.AddressId,
                ShippingAddId = address.AddressId
            }));
            // Payment is marked directly on the stub shop's data, and the test expects the shop to
            // report success.
            Assert.True(Phone.Shop.MarkOrderPaid(order.OrderId));

            // Opening the bookshelf again loads it anew after the purchase.
            Phone.Tap("Bookshelf");
            shelf = Phone.Show<BookShelfView, BookShelfViewModel>();
            Assert.True(shelf.HavePurchasedBooks);
            Assert.DoesNotContain("You haven't purchased books", Phone.Screen);
            Assert.Equal(4, shelf.ModelPairs.Count);
            var rows = shelf.ModelPairs.Select(r => new[] { r.Item1, r.Item2, r.Item3 }.Where(b => b != null).Select(b => b.ServerId).ToList()).ToList();
            // With four books, ModelPairs holds four rows, but only the first two hold books:
            // three in the first and one in the second.
            Assert.Equal(new[] { 3, 1, 0, 0 }, rows.Select(r => r.Count));
            // Across all rows, each of the four book ids appears exactly once.
            Assert.Equal(new[] { 1, 2, 3, 4 }, rows.SelectMany(r => r).OrderBy(id => id));
            // One shelf item view is shown for each of the four rows.
            Assert.Equal(4, PhoneHost.FindAll<ShelfItemView>().Count());
        }

        [Fact]
        public void ReviewGoesThroughSignInAndIsListedOnTheBook()
        {
            Phone.Home();
            // The full title, "Small Machines", is asserted once the review page opens.
            Phone.Tap("Small Machine");
            var details = Phone.Show<BookDetailsView, BookDetailsViewModel>();
            // The count is kept so the end of the test can expect exactly one more review.
            int reviews = details.ReviewCount;
            Phone.Tap("Reviews");
            Phone.Tap("Add review");
            // Asking for a review while signed out raises this alert and leads to the sign-in
            // page, and signing in then opens the review page for the same book.
            Assert.Equal("Please sign in first", PhoneHost.Alerts.Last().Title);
            Phone.Show<SignInView>();
            Phone.Type("Email or username", "reader");
            Phone.Type("Password", "reader123");
            // The button is tapped through PhoneHost directly, and the wait is left to Show on the
            // next line.
            PhoneHost.Tap(PhoneHost.Find<Button>(b => b.Text == "Sign In"));
            var review = Phone.Show<AddReviewsView, AddReviewsViewModel>();
            Assert.Equal("Small Machines", review.SelectedProduct.BookTitle);

            // Subject and text are checked as they are typed.
            Phone.Type("Subject", "x");
            Phone.Type("Subject", "");
            Assert.Contains("A subject is required.", Phone.Screen);
            Phone.Type("Type your review here", "");
            Assert.Contains("A review content is required.", Phone.Screen);
            Phone.Type("Subject", "Tiny and clear");
            Phone.Type("Type your review here", "The motors chapter is the best.");
            Assert.DoesNotContain("required", Phone.Screen);

            PhoneHost.ClearAlerts();
            Phone.Tap("Submit");
            // The form is pumped until it clears, since sending may still be running when Tap
            // returns.
            PhoneHost.Pump(() => review.ReviewContent.Value == string.Empty);
            Assert.Equal("Success", PhoneHost.Alerts.Single().Title);
            Assert.Empty(review.ReviewSubject.Value);

            // The emptied form is refused with its messages; a review the shop refuses is told of.
            PhoneHost.ClearAlerts();
            // The emptied form is refused on the phone itself, with messages on screen but no
            // alert.
            Phone.Tap("Submit");
            Assert.Contains("A subject is required.", Phone.Screen);
            Assert.Contains("A review content is required.", Phone.Screen);
            Assert.Empty(PhoneHost.Alerts);
            Phone.Type("Subject", "Again");
            Phone.Type("Type your review here", "Once more.");
            // With an expired token the shop refuses the review, and the form keeps what was
            // typed.
            Phone.Settings.AuthAccessToken = "expired";
            Phone.Tap("Submit");
            Assert.Equal("The review could not be sent.", PhoneHost.Alerts.Single().Message);
            Assert.Equal("Again", review.ReviewSubject.Value);

            // Home signs out again, so the reviews are read as a visitor, and only the first
            // review was stored.
            Phone.Home();
            Phone.Tap("Small Machine");
            details = Phone.Show<BookDetailsView, BookDetailsViewModel>();
            Phone.Tap("Reviews");
            Assert.Equal(reviews + 1, details.ReviewCount);
            Assert.Contains("Tiny and clear", Phone.Screen);
            Assert.Contains(DateTime.UtcNow.ToString("MMMM dd, yyyy"), Phone.Screen);
        }
    }
}
