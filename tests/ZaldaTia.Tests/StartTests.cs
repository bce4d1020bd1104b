/*
 * Covers starting and signing in. A flag opens sign-in, and a guest reaches the tabs without a
 * logout button. A signed-up user is remembered across restarts. A logged-out user signs in again
 * from the menu after one refused password. Facebook sign-in stores a user with a Facebook id, and
 * a taken name stops sign-up with the server's first error.
 */
using Xunit;
using ZaldaTia.Host;

namespace ZaldaTia.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The exact tab bar text that every path into the app must reach.
        /// </summary>
        const string Tabs = "tabs: [Home] | Vendors | Promos | Me | Contact Us";

        [Fact]
        public async Task AFlagOpensSignInForAGuestAndAStoredUserStartsOnTheTabs()
        {
            await using var phone = await Phone.StartAsync();
            Assert.Contains("malta.png", phone.Screen);

            var signIn = await phone.Tap("malta.png");
            Assert.Contains("page: LoginPage", signIn);
            // Malta's sign-in page must not offer Facebook, while the Cyprus page in the Facebook
            // test does.
            Assert.DoesNotContain("Facebook", signIn);
            var guest = await phone.Tap("continue without signing in");
            Assert.Contains(Tabs, guest);
            Assert.DoesNotContain("logout.png", guest);

            await phone.SendAsync("restart");
            await phone.SignUp("anna");
            await phone.SendAsync("restart");
            // The user signed up before the restart must be kept, so a flag tap skips sign-in and
            // lands on the tabs with logout shown.
            var stored = await phone.Tap("cyprus.png");
            Assert.Contains(Tabs, stored);
            Assert.Contains("logout.png", stored);
        }

        [Fact]
        public async Task AfterLogOutTheMenusSignInShowsTheServersErrorThenStoresTheUser()
        {
            await using var phone = await Phone.StartAsync();
            // A password holding +, & and = must survive the trip to the server, since signing in
            // with it later has to succeed.
            await phone.SignUp("bob", password: "p+ss&1=x");
            Assert.DoesNotContain("logout.png", await phone.Tap("logout.png"));

            Assert.Contains("page: LoginPage \"Sign in\" (modal)", await phone.Tap("usr.png"));
            await phone.Type("username", "bob");
            await phone.Type("password", "wrong");
            // The server's own message for the wrong password must come up as the alert.
            Assert.Contains("ALERT Error: Incorrect password.", await phone.Tap("SIGN IN"));

            // Only the password is retyped; the username typed earlier stays.
            await phone.Type("password", "p+ss&1=x");
            var home = await phone.Tap("SIGN IN");
            Assert.Contains("page: ProfilePage", home);
            Assert.Contains("logout.png", home);
            // Once signed in, the user icon opens UpdateProfile instead of the sign-in modal.
            Assert.Contains("page: UpdateProfile", await phone.Tap("usr.png"));
        }

        [Fact]
        public async Task FacebookSignsInThroughThePlatformsService()
        {
            await using var phone = await Phone.StartAsync();
            await phone.Tap("cyprus.png");

            var home = await phone.Tap("Sign in with Facebook");

            Assert.Contains(Tabs, home);
            Assert.Contains("logout.png", home);
            // A stored user with a Facebook id shows that the platform's sign-in service was used.
            Assert.Contains(phone.Store.Users, u => u.FacebookId != null);
        }

        [Fact]
        public async Task SignUpWithATakenNameShowsTheFirstError()
        {
            await using var phone = await Phone.StartAsync();
            // carol is registered directly on the server, so the app's sign-up meets a name that
            // is already taken.
            await phone.Register("carol");

            Assert.Contains("ALERT Error: User name 'carol' is already taken.", await phone.SignUp("carol"));
        }
    }
}
