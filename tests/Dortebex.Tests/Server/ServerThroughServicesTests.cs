/*
 * Checks the customer account service inside the running app on a started phone: a refused login
 * throws an unauthorized API error and leaves the user signed out, and an unrecognised stored
 * token reads as signed out and is removed from storage.
 */
using System.Threading.Tasks;
using MelveDor.Client;
using Dortebex.Tests.Jobs;
using QuareDor;
using Xunit;

namespace Dortebex.Tests.Server
{
    /// <summary>
    /// The server stand-in through TelraZo's services as the app builds them, with the app's own
    /// storage and serializer services.
    /// </summary>
    public class ServerThroughServicesTests
    {
        /// <summary>
        /// Reads the application object on the device's UI thread and casts it, so tests use the
        /// services the app itself built.
        /// </summary>
        static DortebexApplication App(Phone phone) => phone.Device.OnUi(() => (DortebexApplication)Android.App.Application.Context);

        [Fact]
        public async Task AWrongPasswordIsRefusedAndNothingIsStored()
        {
            await using var phone = await Phone.StartAsync();
            var accounts = App(phone).Customer.Accounts;
            await accounts.CreateAccount("Ann", "Lee", "ann@home.test", "secret2", "0777");

            var ex = await Assert.ThrowsAsync<ApiException>(() => accounts.Login("ann@home.test", "wrong"));

            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, ex.Error.HttpStatus);
            Assert.False(await accounts.IsLoggedIn());
        }

        [Fact]
        public async Task AnUnknownKeyClearsTheStoredSignIn()
        {
            await using var phone = await Phone.StartAsync();
            var app = App(phone);
            await app.Customer.Accounts.CreateAccount("Ann", "Lee", "ann@home.test", "secret2", "0777");
            await app.Customer.Accounts.Login("ann@home.test", "secret2");
            // Replaces the token saved by the login with a value the service does not accept.
            app.Storage.Save("not-a-key", "ApiToken");

            Assert.False(await app.Customer.Accounts.IsLoggedIn());

            // The earlier IsLoggedIn call is expected to have deleted the token; asking again
            // checks the result stays false once storage is empty.
            Assert.False(app.Storage.Exists("ApiToken"));
            Assert.False(await app.Customer.Accounts.IsLoggedIn());
        }
    }
}
