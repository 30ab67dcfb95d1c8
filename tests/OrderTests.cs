/*
 * Checks the cart, checkout routing, the address forms and address book, order placement and
 * payment, all through the simulated phone. Tests that change addresses or orders first create
 * their own signed-in user with NewUser and add addresses through the profile service rather than
 * the UI. OpenCart adds each book from its details page and then opens the cart from home, and
 * CheckOut carries on to the order confirmation. Orders are read on the server side through
 * Phone.Shop, and the cart from App.CartItems. Alerts are cleared and PhoneHost.AlertAnswer is set
 * where a test depends on how a confirmation is answered.
 */
using System;
using System.Linq;
using NorvoNo.Helpers;
using NorvoNo.Host;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.ViewModels;
using NorvoNo.ViewModels.Base;
using NorvoNo.Views;
using Xunit;

namespace NorvoNo.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// Resolved anew on each use from the view model locator.
        /// </summary>
        private static IProfileInfoService Profile => ViewModelLocator.Resolve<IProfileInfoService>();

        /// <summary>
        /// A signed-in home page of a new user of its own, so a test may change its addresses and orders.
        /// </summary>
        private static int NewUser()
        {
            // A new user's password is its name, so the name is passed twice. UserId is stored as
            // a string and converted here.
            string name = Phone.NewUser();
            Phone.HomeSignedIn(name, name);
            return Convert.ToInt32(Phone.Settings.UserId);
        }

        private static int AddAddress(int userId, AddressType type, string fullname, bool isDefault = true)
        {
            // Address1 is built from the full name, for example "Kim Lee Street", which the
            // confirmation test later looks for on screen.
            var saved = Phone.Run(Profile.CreateNewAddress(new UserAddressModel
            {
                UserId = userId.ToString(), AddressType = type, Fullname = fullname, Address1 = fullname + " Street",
                Locality = "Kandy", MobileNum = "0770000000", IsDefault = isDefault
            }));
            // The id the service assigned to the saved address.
            return saved.AddressId;
        }

        /// <summary>
        /// The address types under which this address is marked default. The array is empty when it
        /// is not a default.
        /// </summary>
        private static AddressType[] Defaults(int userId, int addressId) =>
            Phone.Run(Profile.GetAllAddresses(userId)).Where(a => a.AddressId == addressId && a.IsDefault).Select(a => a.AddressType).ToArray();

        /// <summary>
        /// Puts the books in the cart through their details pages and opens the cart from home.
        /// </summary>
        private static ShoppingCartViewModel OpenCart(params string[] titles)
        {
            foreach (string title in titles)
            {
                Phone.Tap(title);
                Phone.Show<BookDetailsView>();
                Phone.Tap("Add to cart");
                Phone.Tap("Home");
            }
            // The cart command is executed directly instead of being tapped, then pending work
            // runs until idle.
            Phone.Show<MainPageView, MainPageViewModel>().ViewShoppingCartCommand.Execute(null);
            PhoneHost.RunUntilIdle();
            return Phone.Show<ShoppingCartView, ShoppingCartViewModel>();
        }

        private static OrderConfirmationViewModel CheckOut(params string[] titles)
        {
            OpenCart(titles);
            Phone.Tap("Check out");
            return Phone.Show<OrderConfirmationView, OrderConfirmationViewModel>();
        }

        [Fact]
        public void CartListsItsItemsAndRemovesThemAfterAsking()
        {
            Phone.Home();
            var cart = OpenCart("The Lantern R", "Salt and Ceda");
            // The cart keeps the order of adding. Its total of 30.50 is 18.50 for The Lantern Road
            // plus 12.00 for Salt and Cedar.
            Assert.Equal(new[] { "The Lantern Road", "Salt and Cedar" }, cart.ShoppingCartItems.Select(i => i.BookTitle));
            Assert.Contains("By: Amara Velde", Phone.Screen);
            Assert.Contains("Price: 18.50", Phone.Screen);
            Assert.Contains("Total: 30.50", Phone.Screen);
            Assert.False(cart.CartIsEmpty);
            Assert.Equal(2, cart.CartItemCount);

            PhoneHost.ClearAlerts();
            // Declining the confirmation leaves both rows in place.
            PhoneHost.AlertAnswer = false;
            Phone.Tap("Remove");
            Assert.Equal("Remove Items", PhoneHost.Alerts.Single().Title);
            Assert.Equal(2, cart.ShoppingCartItems.Count);

            // Two quick taps ask twice; both answers yes remove the book once.
            PhoneHost.AlertAnswer = true;
            // The same Remove control is tapped twice before anything runs. Two yes answers must
            // still remove only one book.
            var remove = PhoneHost.FindText("Remove");
            PhoneHost.Tap(remove);
            PhoneHost.Tap(remove);
            PhoneHost.RunUntilIdle();
            Assert.Equal(new[] { "Salt and Cedar" }, cart.ShoppingCartItems.Select(i => i.BookTitle));
            Assert.Equal(1, cart.CartItemCount);
            // Removing the last row empties the cart: it shows the empty message and drops the
            // Check out button.
            Phone.Tap("Remove");
            Assert.True(cart.CartIsEmpty);
            Assert.Empty(App.CartItems);
            Assert.Contains("Your cart is empty", Phone.Screen);
            Assert.DoesNotContain("Check out", Phone.Screen);
        }

        [Fact]
        public void CartTotalFollowsQuantitiesAndRemoval()
        {
            Phone.Home();
            var cart = OpenCart("The Lantern R", "Salt and Ceda");
            // + on the first row gives 2 × 18.50 + 12.00 = 49.00. Two taps on - stop at quantity
            // 1, bringing it back to 30.50.
            Phone.Tap("+");
            Assert.Equal(2, App.CartItems[0].AddedQuantity);
            Assert.Equal(49.00m, cart.TotalValueBeforeDiscount);
            Phone.Tap("-");
            Phone.Tap("-");
            Assert.Equal(1, App.CartItems[0].AddedQuantity);
            Assert.Equal(30.50m, cart.TotalValueBeforeDiscount);

            // Removing a row drops its whole quantity, leaving only book 2 at 12.00.
            Phone.Tap("+");
            Phone.Tap("Remove");
            Assert.Equal(12.00m, cart.TotalValueBeforeDiscount);
            Assert.Equal(new[] { 2 }, App.CartItems.Select(i => i.BookId));
        }

        [Fact]
        public void CheckoutGoesToSignInThenToFirstAddressOrConfirmation()
        {
            // Signed out: sign in first, and then on to the order confirmation.
            Phone.Home();
            OpenCart("Salt and Ceda");
            Phone.Tap("Check out");
            var signIn = Phone.Show<SignInView, SignInViewModel>();
            Phone.Type("Email or username", "reader");
            Phone.Type("Password", "reader123");
            // The sign-in command is executed directly. Checkout then continues to the
            // confirmation with the reader's saved address.
            signIn.SignInCommand.Execute(null);
            PhoneHost.RunUntilIdle();
            Assert.Equal("Alex Morgan", Phone.Show<OrderConfirmationView, OrderConfirmationViewModel>().DeliveryAddress.Fullname);

            // A user with no address yet adds the first one.
            NewUser();
            OpenCart("Salt and Ceda");
            Phone.Tap("Check out");
            // A user with no address is sent to the first-address form instead of the
            // confirmation.
            Phone.Show<AddFirstAddressView>();

            // A user with an address goes straight to the confirmation.
            int userId = NewUser();
            AddAddress(userId, AddressType.shipping, "Kim Lee");
            OpenCart("Salt and Ceda");
            Phone.Tap("Check out");
            Phone.Show<OrderConfirmationView>();
        }

        [Fact]
        public void FirstAddressIsCheckedThenSavedAsDefaultBillingAndDelivery()
        {
            int userId = NewUser();
            OpenCart("Salt and Ceda");
            Phone.Tap("Check out");
            Phone.Show<AddFirstAddressView>();
            // Typing and then clearing each required field shows its message.
            foreach (string placeholder in new[] { "Contact Name", "Mobile No", "Streat adress, P.O. box, etc.", "City, Town" })
            {
                Phone.Type(placeholder, "x");
                Phone.Type(placeholder, "");
            }
            foreach (string error in new[] { "Contact name is required.", "Mobile number is required.", "Address is required.", "City is required." })
            {
                Assert.Contains(error, Phone.Screen);
            }
            PhoneHost.ClearAlerts();
            // With errors showing, Save raises no alert and stores nothing.
            Phone.Tap("Save Address");
            Assert.Empty(PhoneHost.Alerts);
            Assert.Empty(Phone.Run(Profile.GetAllAddresses(userId)));

            Phone.Type("Contact Name", "Kim Lee");
            Phone.Type("Mobile No", "0770000000");
            Phone.Type("Streat adress, P.O. box, etc.", "3 Hill Street");
            Phone.Type("City, Town", "Kandy");
            Phone.Type("Postal Code", "20000");
            // Every required message disappears once the fields are valid. Postal Code is filled
            // but has no required message of its own.
            Assert.DoesNotContain("is required.", Phone.Screen);
            Phone.Tap("Save Address");

            var confirmation = Phone.Show<OrderConfirmationView, OrderConfirmationViewModel>();
            Assert.Equal("Kim Lee", confirmation.DeliveryAddress.Fullname);
            Assert.Equal("Kim Lee", confirmation.BillingAddress.Fullname);
            var addresses = Phone.Run(Profile.GetAllAddresses(userId));
            // The one form is saved both as the default billing address and as the default
            // shipping address, listed billing first.
            Assert.Equal(new[] { AddressType.billing, AddressType.shipping }, addresses.Where(a => a.IsDefault).Select(a => a.AddressType));
        }

        [Fact]
        public void ConfirmationShowsTheOrderChangesAnAddressAndOpensThePaymentPage()
        {
            int userId = NewUser();
            AddAddress(userId, AddressType.billing, "Kim Lee");
            AddAddress(userId, AddressType.shipping, "Kim Lee");
            // A non-default billing address, kept aside to be chosen later from the address book.
            int otherBilling = AddAddress(userId, AddressType.billing, "Sam Lee", isDefault: false);
            var confirmation = CheckOut("The Lantern R", "Salt and Ceda");
            Assert.Contains("Kim Lee Street", Phone.Screen);
            // Each order line reads "title x quantity at price".
            Assert.Contains("The Lantern Road x 1 at 18.50", Phone.Screen);
            Assert.Contains("Total: 30.50", Phone.Screen);

            Phone.Tap("Change billing address");
            var book = Phone.Show<ChangeDeliveryAddressView, ChangeDeliveryAddressViewModel>();
            // The confirmation records which address type is being changed, and the book lists
            // only that type: billing, Kim before Sam.
            Assert.Equal(AddressType.billing, confirmation.AddressTypeToChange);
            Assert.Equal(new[] { "Kim Lee", "Sam Lee" }, book.AllDeliveryAddresses.Select(a => a.Fullname));
            // The command takes the id of the address to make default.
            book.ChangeDefaultAddress.Execute(otherBilling);
            PhoneHost.RunUntilIdle();
            // The confirmation left behind takes the new billing address and keeps its delivery address.
            Assert.Equal(("Sam Lee", AddressType.shipping), (confirmation.BillingAddress.Fullname, confirmation.DeliveryAddress.AddressType));
            confirmation = Phone.Show<OrderConfirmationView, OrderConfirmationViewModel>();
            Assert.Equal("Sam Lee", confirmation.BillingAddress.Fullname);
            Assert.Equal("Kim Lee", confirmation.DeliveryAddress.Fullname);

            // Placing the order stores the coupon as typed, the chosen billing id, and (pid, qty)
            // pairs for each book.
            Phone.Type("Coupon code", "SPRING");
            Phone.Tap("Place order");
            var order = Phone.Shop.Read(d => d.Orders.Single(o => o.UserId == userId));
            Assert.Equal(otherBilling, order.BillingAddId);
            Assert.Equal("SPRING", order.CouponCode);
            Assert.Equal(new[] { (1, 1), (2, 1) }, order.Products.Select(p => (p.pid, p.qty)));
            // The payment page is looked up anywhere in the navigation stack, not only at its top.
            var payment = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.OfType<PaymentView>().Single();
            var bankPage = (Xamarin.Forms.UrlWebViewSource)PhoneHost.Find<Xamarin.Forms.WebView>("paymentView", payment).Source;
            // The payment web view opens a bank page whose URL ends with this order's id.
            Assert.EndsWith($"/pay/{order.OrderId}", bankPage.Url);
        }

        /// <summary>
        /// The single list cell bound to the address with this name. Single fails when no cell or
        /// more than one cell matches.
        /// </summary>
        private static Xamarin.Forms.ViewCell Row(string fullname) =>
            PhoneHost.FindAll<Xamarin.Forms.ViewCell>(c => ((UserAddressModel)c.BindingContext).Fullname == fullname).Single();

        private static ChangeDeliveryAddressViewModel OpenAddressBook()
        {
            Phone.Tap("My Address Book");
            return Phone.Show<ChangeDeliveryAddressView, ChangeDeliveryAddressViewModel>();
        }

        [Fact]
        public void AddressBookListsOneTypeAndMakesDefaultEditsRemovesAndAdds()
        {
            int userId = NewUser();
            int kim = AddAddress(userId, AddressType.billing, "Kim Lee");
            int sam = AddAddress(userId, AddressType.billing, "Sam Lee");
            AddAddress(userId, AddressType.shipping, "Ann Lee");
            Phone.Tap("Profile");
            Phone.Show<MyProfileView>();
            var book = OpenAddressBook();
            // Only billing addresses are listed, with Sam Lee first, while Ann Lee's shipping
            // address is left out.
            Assert.Equal(new[] { "Sam Lee", "Kim Lee" }, book.AllDeliveryAddresses.Select(a => a.Fullname));

            // Making Kim the default leaves Kim as a default billing address and moves Kim to the
            // top of the list.
            book.ChangeDefaultAddress.Execute(kim);
            PhoneHost.RunUntilIdle();
            Assert.Equal(new[] { AddressType.billing }, Defaults(userId, kim));
            book = OpenAddressBook();
            Assert.Equal(new[] { "Kim Lee", "Sam Lee" }, book.AllDeliveryAddresses.Select(a => a.Fullname));

            // Edit opens the form prefilled. Saving changes the name but keeps the type and the
            // non-default flag.
            PhoneHost.Tap(PhoneHost.FindText("Edit", Row("Sam Lee")));
            Phone.Show<AddNewAdressView>();
            Assert.Contains("Contact Name: \"Sam Lee\"", Phone.Screen);
            Phone.Type("Contact Name", "Sam Park");
            Phone.Tap("Save Address");
            var saved = Phone.Run(Profile.GetAllAddresses(userId)).Single(a => a.AddressId == sam);
            Assert.Equal(("Sam Park", AddressType.billing, false), (saved.Fullname, saved.AddressType, saved.IsDefault));
            // Two pops return to the earlier address book page.
            Phone.Run(PhoneHost.CurrentPage.Navigation.PopAsync());
            Phone.Run(PhoneHost.CurrentPage.Navigation.PopAsync());

            // Delete removes the address from the list and from the server.
            PhoneHost.Tap(PhoneHost.FindText("Delete", Row("Sam Lee")));
            PhoneHost.RunUntilIdle();
            Assert.Equal(new[] { "Kim Lee" }, book.AllDeliveryAddresses.Select(a => a.Fullname));
            Assert.DoesNotContain(Phone.Run(Profile.GetAllAddresses(userId)), a => a.AddressId == sam);

            Phone.Tap("Add New Address");
            // Adding from the billing book creates a billing address and titles the page to match.
            Assert.Equal("Add New Billing Address", Phone.Show<AddNewAdressView, AddNewAdressViewModel>().PageTitle);
            // Empty fields block saving, so only one billing address remains.
            Phone.Tap("Save Address");
            Assert.Contains("Contact name is required.", Phone.Screen);
            Assert.Contains("City is required.", Phone.Screen);
            Assert.Single(Phone.Run(Profile.GetAllAddresses(userId)), a => a.AddressType == AddressType.billing);
            Phone.Type("Contact Name", "Lee Moss");
            Phone.Type("Mobile No", "0770000001");
            Phone.Type("Streat adress, P.O. box, etc.", "8 Bay Road");
            Phone.Type("City, Town", "Galle");
            Phone.Tap("Save Address");
            // The newly added address becomes the default billing address.
            var added = Phone.Run(Profile.GetAllAddresses(userId)).Single(a => a.Fullname == "Lee Moss");
            Assert.Equal((AddressType.billing, true), (added.AddressType, added.IsDefault));
        }

        [Fact]
        public void PaymentEndsUnpaidOrPaidAndAPaidOrderEmptiesTheCart()
        {
            int userId = NewUser();
            AddAddress(userId, AddressType.billing, "Kim Lee");
            AddAddress(userId, AddressType.shipping, "Kim Lee");

            // The bank answers unpaid: the failure status, and the cart stays.
            CheckOut("Salt and Ceda");
            Phone.Tap("Place order");
            var status = Phone.Show<PaymentStatusView, PaymentStatusViewModel>();
            Assert.False(status.PaymentSuccess);
            Assert.Single(App.CartItems);
            Assert.Empty(Phone.Run(Profile.GetPurchasedBooks(userId)));
            status.HomeCommand.Execute(null);
            PhoneHost.RunUntilIdle();
            Phone.WaitForHome();

            // The buyer pays on the bank's page as it opens: the success status, the cart emptied.
            var confirmation = CheckOut();
            var navigation = (Xamarin.Forms.NavigationPage)Xamarin.Forms.Application.Current.MainPage;
            // As the payment page is pushed, the user's latest order is marked paid, just as a
            // buyer paying on the bank's page would do.
            EventHandler<Xamarin.Forms.NavigationEventArgs> pay = (s, e) =>
                Phone.Shop.MarkOrderPaid(Phone.Shop.Read(d => d.Orders.Last(o => o.UserId == userId).OrderId));
            navigation.Pushed += pay;
            try
            {
                Phone.Tap("Place order");
            }
            finally
            {
                // Unhooked in finally so later page pushes in this test don't mark orders paid,
                // even if the tap throws.
                navigation.Pushed -= pay;
            }
            status = Phone.Show<PaymentStatusView, PaymentStatusViewModel>();
            Assert.True(status.PaymentSuccess);
            var stack = navigation.Navigation.NavigationStack;
            // The status page sits directly above the payment page in the stack.
            Assert.IsType<PaymentView>(stack[stack.Count - 2]);
            Assert.Empty(App.CartItems);
            // Paying empties the cart and records book 2 as purchased.
            Assert.Equal(new[] { 2 }, Phone.Run(Profile.GetPurchasedBooks(userId)).Select(b => b.BookId));
            status.HomeCommand.Execute(null);
            PhoneHost.RunUntilIdle();
            Assert.Equal(0, Phone.Show<MainPageView, MainPageViewModel>().CartItemCount);

            // The paid cart no longer holds the buyer to its seller.
            Phone.Tap("The Glass Arc");
            Phone.Show<BookDetailsView>();
            Phone.Tap("Add to cart");
            Assert.Equal(new[] { 8 }, App.CartItems.Select(i => i.BookId));
        }
    }
}
