/*
 * Drives the app's account screens through a simulated phone and checks sign-in, sign-up, password
 * reset, footer routing and log-out from end to end. Most tests start from the home page with
 * Phone.Home, then tap, type and wait through the Phone and PhoneHost helpers. They assert on the
 * rendered screen text, the alerts raised, the current page, and the UserId and AuthAccessToken
 * held in Phone.Settings. SignInAs fills and submits the sign-in form, and OpenSignIn pushes the
 * sign-in page directly. The server's accounts are shared: "reader" already exists, so a test that
 * needs a fresh account names it with NewName or Phone.NewUser.
 */
using System;
using System.Linq;
using NorvoNo.Helpers;
using NorvoNo.Host;
using NorvoNo.Services.Navigation;
using NorvoNo.Validations;
using NorvoNo.ViewModels;
using NorvoNo.ViewModels.Base;
using NorvoNo.Views;
using Xunit;

namespace NorvoNo.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// The visible text of the sign-in page's link to sign-up. It is tapped by its text, so it
        /// has to stay identical to the label, including the space before the question mark.
        /// </summary>
        private const string SignUpLink = "Don't have an Account ? Sign up";

        /// <summary>
        /// "acct" followed by the first 10 of the 32 hex digits of a Guid in "N" format, such as
        /// "acct3f2a9c01be". This keeps each sign-up clear of existing users and earlier runs.
        /// </summary>
        private static string NewName() => "acct" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// Fills both sign-in fields, found by their placeholders, and taps Sign In. The caller
        /// checks the outcome, which may be a new page, an alert or inline validation text.
        /// </summary>
        private static void SignInAs(string user, string password)
        {
            Phone.Type("Email or username", user);
            Phone.Type("Password", password);
            Phone.Tap("Sign In");
        }

        /// <summary>
        /// Pushes the sign-in page through the resolved navigation service, passing param as its
        /// navigation parameter (null for none), and waits for it with Phone.Run before confirming
        /// the page with Phone.Show.
        /// </summary>
        private static void OpenSignIn(object param = null)
        {
            Phone.Run(ViewModelLocator.Resolve<INavigationService>().NavigateToAsync<SignInViewModel>(param));
            Phone.Show<SignInView>();
        }

        [Fact]
        public void SignInChecksTheFieldsAndTakesTheUserBackWhereTheyCame()
        {
            Phone.Home();
            // Tapping the Profile tab while signed out leads to sign-in rather than to the
            // profile.
            Phone.Tap("Profile");
            Phone.Show<SignInView>();

            // An empty submit shows both required messages inline. It raises no alert and stores
            // no user.
            Phone.Tap("Sign In");
            Assert.Contains("A username is required.", Phone.Screen);
            Assert.Contains("A password is required.", Phone.Screen);
            Assert.Empty(PhoneHost.Alerts);
            Assert.Null(Phone.Settings.UserId);

            // An email address is accepted in the username field. Success returns to the profile
            // page that was asked for, with UserId "1" for the seeded reader account and a stored
            // access token.
            SignInAs("reader@example.com", "reader123");
            Phone.Show<MyProfileView>();
            Assert.Equal("1", Phone.Settings.UserId);
            Assert.False(string.IsNullOrEmpty(Phone.Settings.AuthAccessToken));
        }

        [Fact]
        public void WrongCredentialsAreRefused()
        {
            Phone.Home();
            OpenSignIn();
            // A wrong password for a known user and an unknown user get the same message. Alerts
            // are cleared on each round so that Single sees only this attempt's alert.
            foreach (var (user, password) in new[] { ("reader", "wrong"), ("nobody", "reader123") })
            {
                PhoneHost.ClearAlerts();
                SignInAs(user, password);
                Assert.Equal("User name or password is incorrect.", PhoneHost.Alerts.Single().Message);
                Assert.IsType<SignInView>(PhoneHost.CurrentPage);
                Assert.Null(Phone.Settings.UserId);
                Assert.Null(Phone.Settings.AuthAccessToken);
            }
        }

        [Fact]
        public void SignInRoutesByNavigationType()
        {
            Phone.Home();
            // The first home-page book becomes SelectedProduct, so the review route can be checked
            // to carry it through sign-in.
            var book = Phone.Show<MainPageView, MainPageViewModel>().ProductsList.First();
            // Each navigation type is paired with the page that sign-in should land on afterwards.
            // No parameter at all falls back to the main page.
            var routes = new (NavigationTypes?, Type)[]
            {
                (NavigationTypes.FromReview, typeof(AddReviewsView)),
                (NavigationTypes.FromCheckout, typeof(OrderConfirmationView)),
                (NavigationTypes.FromFooterNotification, typeof(NotificationView)),
                (NavigationTypes.FromFooterBookShelf, typeof(BookShelfView)),
                (NavigationTypes.FromFooterProfile, typeof(MyProfileView)),
                (null, typeof(MainPageView)),
            };
            foreach (var (type, page) in routes)
            {
                Phone.Home();
                // A null type passes no parameter, not a BookViewNavigationParam with an empty
                // type.
                OpenSignIn(type == null ? null : new BookViewNavigationParam { NavigationType = type.Value, SelectedProduct = book });
                SignInAs("reader", "reader123");
                // Pumps until the expected page is current, then lets pending work finish before
                // its binding context is read.
                PhoneHost.Pump(() => PhoneHost.CurrentPage.GetType() == page);
                PhoneHost.RunUntilIdle();
                // Only the review route carries the book on, and it must be the same instance that
                // was passed in.
                if (PhoneHost.CurrentPage.BindingContext is AddReviewsViewModel review)
                {
                    Assert.Same(book, review.SelectedProduct);
                }
            }
        }

        [Fact]
        public void ValidationRulesRefuseEmptyTextAndMalformedEmails()
        {
            // Text made only of whitespace counts as empty.
            var notEmpty = new IsNotNullOrEmptyRule<string>();
            Assert.False(notEmpty.Check(null));
            Assert.False(notEmpty.Check(""));
            Assert.False(notEmpty.Check("   "));
            Assert.True(notEmpty.Check("a"));

            // Going by these cases, an email needs one @ and a dotted domain with no inner space,
            // while surrounding spaces are tolerated.
            var email = new IsValidEmailRule<string>();
            Assert.False(email.Check(null));
            Assert.False(email.Check("reader"));
            Assert.False(email.Check("reader@example"));
            Assert.False(email.Check("re ader@example.com"));
            Assert.False(email.Check("reader@@example.com"));
            Assert.True(email.Check("reader@example.com"));
            Assert.True(email.Check(" reader@example.com "));
        }

        [Fact]
        public void SignUpChecksTheFieldsShowsServerErrorsAndSignsIn()
        {
            Phone.Home();
            OpenSignIn();
            Phone.Tap(SignUpLink);
            Phone.Show<SignUpView>();

            // Register on an empty form shows all four required messages. A malformed email then
            // swaps in the valid-email message, and none of these raises an alert.
            Phone.Tap("Register");
            Assert.Contains("A email is required.", Phone.Screen);
            Assert.Contains("A username is required.", Phone.Screen);
            Assert.Contains("A password is required.", Phone.Screen);
            Assert.Contains("A confirm password is required.", Phone.Screen);
            Phone.Type("Email", "not-an-email");
            Assert.Contains("A valid email is required.", Phone.Screen);
            Assert.Empty(PhoneHost.Alerts);

            // Filling the form with the taken reader email and username gets both server errors
            // back as two alerts, in this order, and the app stays on sign-up.
            Phone.Type("Email", "reader@example.com");
            Phone.Type("Username", "reader");
            Phone.Type("Password", "secret1");
            Phone.Type("Confirm Password", "secret1");
            Phone.Tap("Register");
            var messages = PhoneHost.Alerts.Select(a => a.Message).ToList();
            Assert.Equal(new[] { "The email address reader@example.com is already registered.", "The user name reader is already taken." }, messages);
            Assert.IsType<SignUpView>(PhoneHost.CurrentPage);

            // The Password field still holds "secret1" from before, so only the confirmation is
            // changed here to force a mismatch. That mismatch must block registration, so no user
            // with this name reaches the server.
            string name = NewName();
            Phone.Type("Email", name + "@example.com");
            Phone.Type("Username", name);
            Phone.Type("Confirm Password", "secret2");
            Phone.Tap("Register");
            Assert.Contains("The passwords do not match.", Phone.Screen);
            Assert.DoesNotContain(Phone.Shop.Users, u => u.UserName == name);
            Phone.Type("Confirm Password", "secret1");
            Phone.Tap("Register");
            // A successful registration also signs the new user in: UserId matches the id the
            // server gave the account.
            Phone.WaitForHome();
            int userId = Phone.Shop.Users.Single(u => u.UserName == name).UserId;
            Assert.Equal(userId.ToString(), Phone.Settings.UserId);
            Assert.False(string.IsNullOrEmpty(Phone.Settings.AuthAccessToken));
        }

        [Fact]
        public void ForgotPasswordSetsANewPasswordThroughAPin()
        {
            Phone.Home();
            // Phone.NewUser's account has its name as its password, as the failed sign-in after
            // the reset confirms.
            string name = Phone.NewUser(), email = name + "@example.com";
            OpenSignIn();
            Phone.Tap("Forgot password?");
            var forgot = Phone.Show<ForgotPasswordView, ForgotPasswordViewModel>();

            // An unknown email raises an alert and keeps the flow on step 0.
            Phone.Type("Email", "nobody@example.com");
            Phone.Tap("Send PIN Code");
            Assert.Equal("No account uses this email or mobile number.", PhoneHost.Alerts.Single().Message);
            Assert.Equal(0, forgot.ActiveStep);

            Phone.Type("Email", email);
            Phone.Tap("Send PIN Code");
            Assert.Equal(1, forgot.ActiveStep);
            // The PIN is read from the last outbox message sent to this email: its fourth
            // space-separated word, with the trailing period trimmed.
            string pin = Phone.Shop.Outbox.Last(m => m.To == email).Body.Split(' ')[3].TrimEnd('.');

            // An empty PIN gets inline validation, and a wrong PIN gets an alert while staying on
            // step 1.
            Phone.Tap("Validate PIN Code");
            Assert.Contains("A PIN code is required.", Phone.Screen);
            PhoneHost.ClearAlerts();
            Phone.Type("PIN Code", "wrong");
            Phone.Tap("Validate PIN Code");
            Assert.Equal("The PIN is wrong or has expired.", PhoneHost.Alerts.Single().Message);
            Assert.Equal(1, forgot.ActiveStep);
            Phone.Type("PIN Code", pin);
            Phone.Tap("Validate PIN Code");
            Assert.Equal(2, forgot.ActiveStep);

            // Step 2 checks the new password for presence and a matching confirmation before
            // saving.
            Phone.Tap("Save");
            Assert.Contains("A password is required.", Phone.Screen);
            Phone.Type("Password", "new-pass");
            Phone.Type("Confirm Password", "new-pas");
            Phone.Tap("Save");
            Assert.Contains("The passwords do not match.", Phone.Screen);
            Assert.Equal(2, forgot.ActiveStep);
            Phone.Type("Confirm Password", "new-pass");
            Phone.Tap("Save");
            // Saving returns to sign-in. The old password is then refused and the new one
            // accepted.
            Phone.Show<SignInView>();
            PhoneHost.ClearAlerts();
            SignInAs(name, name);
            Assert.Equal("User name or password is incorrect.", PhoneHost.Alerts.Single().Message);
            SignInAs(name, "new-pass");
            Phone.WaitForHome();
            Assert.NotNull(Phone.Settings.UserId);
        }

        [Fact]
        public void FooterGoesToItsPagesAndSignsInFirst()
        {
            // While signed out, the Bookshelf and Profile tabs each lead to sign-in.
            foreach (var tab in new[] { "Bookshelf", "Profile" })
            {
                Phone.Home();
                Phone.Tap(tab);
                Phone.Show<SignInView>();
            }

            Phone.Home();
            // Kept so the test can return to this very home page instance later.
            var home = PhoneHost.CurrentPage;
            // After signing in from Notifications, the app continues to the notifications page,
            // and from then on the footer tabs open their pages directly.
            Phone.Tap("Notifications");
            Phone.Show<SignInView>();
            SignInAs("reader", "reader123");
            Phone.Show<NotificationView>();
            Phone.Tap("Bookshelf");
            Phone.Show<BookShelfView>();
            Phone.Tap("Profile");
            Phone.Show<MyProfileView>();
            Phone.Tap("Home");
            Phone.WaitForHome();

            // Back on the home page the user left signed out: its footer knows the user now.
            Phone.Run(home.Navigation.PopToRootAsync());
            // Popping to root must return the same home instance that was kept earlier, not a new
            // one.
            Phone.WaitForHome();
            Assert.Same(home, PhoneHost.CurrentPage);
            Phone.Tap("Bookshelf");
            Phone.Show<BookShelfView>();
        }

        [Fact]
        public void LogOutAfterConfirmationGoesHomeSignedOut()
        {
            Phone.Home();
            // Signs in and re-initializes navigation, so the app starts again from a signed-in
            // home page.
            Phone.SignIn();
            Phone.Run(ViewModelLocator.Resolve<INavigationService>().InitializeAsync());
            Phone.WaitForHome();
            Phone.Tap("Profile");
            Phone.Show<MyProfileView>();

            // Log out first asks for confirmation. Once it is answered, the app returns home with
            // both settings cleared, and Profile asks for sign-in again.
            Phone.Tap("Log out");
            Assert.Equal("Are you sure you want to log out?", PhoneHost.Alerts.Single().Title);
            Phone.WaitForHome();
            Assert.Null(Phone.Settings.UserId);
            Assert.Null(Phone.Settings.AuthAccessToken);
            Phone.Tap("Profile");
            Phone.Show<SignInView>();
        }
    }
}
