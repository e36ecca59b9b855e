using System;
using System.Threading.Tasks;
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.v1.Model;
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
        static DortebexApplication App(Phone phone) => phone.Device.OnUi(() => (DortebexApplication)Android.App.Application.Context);

        [Fact]
        public async Task RegisterABusinessThenLogIn()
        {
            await using var phone = await Phone.StartAsync();
            var accounts = App(phone).Manager.Accounts;

            await accounts.Register(new Account { Email = "boss@gym.test", FirstName = "Pat", LastName = "Boss" }, "secret1", new Company { Name = "Iron Gym", Telephone = "0200" });
            Assert.True(await accounts.Login("boss@gym.test", "secret1"));

            Assert.True(accounts.HasCompany);
            Assert.Equal("Iron Gym", (await accounts.GetCompany()).Name);
            Assert.True(await App(phone).Customer.Accounts.IsLoggedIn());
        }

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
            app.Storage.Save("not-a-key", "ApiToken");

            var ex = await Assert.ThrowsAsync<ApiException>(() => app.Customer.Accounts.IsLoggedIn());

            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, ex.Error.HttpStatus);
            Assert.False(app.Storage.Exists("ApiToken"));
            Assert.False(await app.Customer.Accounts.IsLoggedIn());
        }

        [Fact]
        public async Task BookingUntilFullGivesTheWaitingList()
        {
            await using var phone = await Phone.StartAsync();
            var app = App(phone);
            await app.Manager.Accounts.Register(new Account { Email = "boss@gym.test", FirstName = "Pat", LastName = "Boss" }, "secret1", new Company { Name = "Iron Gym", Telephone = "0200" });
            await app.Manager.Accounts.Login("boss@gym.test", "secret1");
            var session = await app.Manager.Sessions.CreateSessionAsync(new Session { Name = "Yoga", Start = DateTime.Today.AddDays(1).AddHours(9), Duration = 60, TotalSpacesAvailable = 1, LocationType = "offline", LocationName = "Hall" });
            await app.Manager.Accounts.Logout();

            var statuses = new BookingTypes[2];
            for (int i = 0; i < 2; i++)
            {
                await app.Customer.Accounts.CreateAccount("Member", "No" + i, $"m{i}@home.test", "secret2", "0777");
                await app.Customer.Accounts.Login($"m{i}@home.test", "secret2");
                statuses[i] = (await app.Customer.Bookings.BookSession(session.Id)).Status;
                await app.Customer.Accounts.Logout();
            }

            Assert.Equal(new[] { BookingTypes.Confirmed, BookingTypes.WaitingList }, statuses);
        }
    }
}
