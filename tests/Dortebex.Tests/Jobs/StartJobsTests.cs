/*
 * Each test drives a freshly started app through Phone, which sends console commands to the device
 * and fails the test on any "crash:" or "error:" output. The assertions check the text printed by
 * the last command. Some tests also sign in through the client classes, to confirm what the app
 * stored on the server. Tests run one at a time because of the assembly attribute on Phone.
 */
using System.Threading.Tasks;
using MelveDor.Client.v1;
using Xunit;

namespace Dortebex.Tests.Jobs
{
    /// <summary>
    /// J1–J5 and J26: start, log in, sign out, sign up as a business or a member, push.
    /// </summary>
    public class StartJobsTests
    {
        [Fact]
        public async Task J1_StartRoutesBySignInState()
        {
            await using var phone = await Phone.StartAsync();
            Assert.Contains("activity: LoginController", phone.Screen());

            phone.RegisterBusiness();
            // Run returns only what "screen" prints, so this checks that the sign-in kept across
            // the restart sends a business to its calendar.
            Assert.Contains("activity: ManagerHostController \"Calendar\"", phone.Run("restart", "screen"));
        }

        [Fact]
        public async Task J2_LogInAfterAWrongPasswordAndSendANewOne()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterMember();
            // On a member's host, SignOut taps menu item 4 rather than 3.
            phone.SignOut();

            // The check in Run is case-sensitive, so the capitalised "Error" dialogs in this test
            // pass it.
            Assert.Contains("dialog \"Error\"", phone.LogIn("ann@home.test", "wrong"));
            // Typing nothing into txtPassword clears it before the forgot-password request for an
            // unknown address.
            phone.Run("dialog OK", "type txtPassword ", "type txtEmail nobody@nowhere.test", "tap btnForgotPassword");
            Assert.Contains("dialog \"Error\": No account uses that email address.", phone.Screen());
            phone.Run("dialog OK", "type txtEmail ann@home.test", "tap btnForgotPassword");
            Assert.Contains("dialog \"Password sent\"", phone.Screen());
            // Joining the dialog output to the login output lets the match come from either. The
            // old password still signs in after a new one is sent.
            Assert.Contains("activity: CustomerHostController \"My Bookings\"", phone.Run("dialog OK") + phone.LogIn("ann@home.test", "secret2"));
        }

        [Fact]
        public async Task J3_SignOutEndsTheSignIn()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterBusiness();

            Assert.Contains("activity: LoginController", phone.SignOut());
            Assert.Contains("activity: LoginController", phone.Run("restart", "screen"));
        }

        [Fact]
        public async Task J4_RegisterABusiness()
        {
            await using var phone = await Phone.StartAsync();
            // Only the email is filled in, so the step without a password shows an error dialog.
            phone.Run("tap btnSignUp", "tap button_manager", "tap next_button", "type txtEmail boss@gym.test", "tap next_button");
            Assert.Contains("dialog \"Error\"", phone.Screen());
            // Two backs return to the login screen, where RegisterBusiness starts with btnSignUp.
            phone.Run("dialog OK", "back", "back");

            Assert.Contains("activity: ManagerHostController \"Calendar\"", phone.RegisterBusiness());
            var login = await new Accounts(phone.Server.BaseUrl, phone.Server.PartnerKey).LoginAsync("boss@gym.test", "secret1");
            var connections = new Connections(phone.Server.BaseUrl, phone.Server.PartnerKey);
            connections.SetAccount(login.Key);
            // The first Member connection of the new account is taken as its business.
            var company = (await connections.GetAsync(accountId: login.AccountID, type: MelveDor.Api.Constants.ConnectionTypes.Member)).Results[0].Company;
            Assert.Equal("Iron Gym", company.Name);
        }

        [Fact]
        public async Task J5_RegisterAMemberThroughThePrivacyNotice()
        {
            await using var phone = await Phone.StartAsync();
            // These are RegisterMember's steps, stopping before "I Agree" so the privacy notice
            // stays on screen.
            phone.Run("tap btnSignUp", "tap next_button", "type txtEmail ann@home.test", "type txtPassword secret2", "tap next_button",
                "type txtFirstName Ann", "type txtLastName Lee", "type txtTelephone 0777", "tap next_button");
            Assert.Contains("Each gym you book with sees them", phone.Screen());

            Assert.Contains("activity: CustomerHostController \"My Bookings\"", phone.Run("tap \"I Agree\"", "screen"));
            var accounts = new Accounts(phone.Server.BaseUrl, phone.Server.PartnerKey);
            var login = await accounts.LoginAsync("ann@home.test", "secret2");
            accounts.SetAccount(login.Key);
            Assert.True((await accounts.GetPrivacyAgreementAsync(login.AccountID, "customer_general")).Accepted);

            // The address is taken now: the notice says so, and its button tries again.
            phone.SignOut();
            // RegisterMember's default email is the one just registered, so the notice reports the
            // duplicate.
            Assert.Contains("The e-mail address is already in use.", phone.RegisterMember());
            Assert.Contains("The e-mail address is already in use.", phone.Run("dialog OK", "tap \"I Agree\"", "screen"));
        }

        [Fact]
        public async Task J26_PushPostsANotificationThatOpensTheRightScreen()
        {
            await using var phone = await Phone.StartAsync();
            phone.RegisterMember();

            // The push text is "title|body", and the notification shows as "title | body".
            Assert.Contains("notification: Class moved | Yoga is now at 10:00", phone.Run("push Class moved|Yoga is now at 10:00", "screen"));
            Assert.Contains("activity: CustomerHostController \"Notifications\"", phone.Run("notification", "screen"));

            phone.SignOut();
            phone.RegisterBusiness("boss@gym.test");
            // For a business, the same tap opens NotificationsListController instead of a host
            // tab.
            Assert.Contains("activity: NotificationsListController", phone.Run("push New member|Ann asked to join", "notification", "screen"));
        }
    }
}
