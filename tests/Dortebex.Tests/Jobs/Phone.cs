using System;
using System.Linq;
using System.Threading.Tasks;
using AndroidStandIn;
using Dortebex.Example;
using Dortebex.Stubs.Server;
using MelveDor.Api.Constants;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;
using Xunit;

// One phone at a time: the phone stand-in's statics belong to the last device made.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dortebex.Tests.Jobs
{
    /// <summary>
    /// The app started as the README's start command does, on a phone driven by console commands.
    /// </summary>
    public sealed class Phone : IAsyncDisposable
    {
        public RunningServer Server { get; private set; }
        public Device Device { get; private set; }

        public static async Task<Phone> StartAsync()
        {
            var server = await PlatformServer.StartAsync();
            return new Phone { Server = server, Device = Program.StartApp(server) };
        }

        /// <summary>
        /// Runs the commands in order and returns what the last one printed.
        /// </summary>
        public string Run(params string[] commands)
        {
            string output = "";
            foreach (var command in commands)
            {
                output = Device.Run(command);
                Assert.DoesNotContain("crash:", output);
                Assert.DoesNotContain("error:", output);
            }
            return output;
        }

        public string Screen() => Device.Screen();

        public string RegisterBusiness(string email = "boss@gym.test", string business = "Iron Gym") => Run(
            "tap btnSignUp", "tap button_manager", "tap next_button",
            "type txtEmail " + email, "type txtPassword secret1", "tap next_button",
            "type txtFirstName Pat", "type txtLastName Boss", "type txtTelephone 0123", "tap next_button",
            "type txtBusinessName " + business, "type txtTelephone 0200", "tap done_button", "screen");

        public string RegisterMember(string email = "ann@home.test", string first = "Ann", string last = "Lee") => Run(
            "tap btnSignUp", "tap next_button",
            "type txtEmail " + email, "type txtPassword secret2", "tap next_button",
            "type txtFirstName " + first, "type txtLastName " + last, "type txtTelephone 0777", "tap next_button",
            "tap \"I Agree\"", "screen");

        public string SignOut() => Run("item listMenu " + (Screen().Contains("ManagerHostController") ? 3 : 4), "screen");

        public string LogIn(string email, string password) => Run("type txtEmail " + email, "type txtPassword " + password, "tap btnLogin", "screen");

        /// <summary>An endpoint class of 001 with the given account key.</summary>
        public static T Api<T>(Phone phone, string key) where T : _Base
        {
            var api = (T)Activator.CreateInstance(typeof(T), phone.Server.BaseUrl, phone.Server.PartnerKey);
            api.SetAccount(key);
            return api;
        }

        public static Task<Login> LogIn(Phone phone, string email, string password) =>
            new Accounts(phone.Server.BaseUrl, phone.Server.PartnerKey).LoginAsync(email, password);

        /// <summary>An endpoint class of 001 signed in as the given account.</summary>
        public static async Task<(T Api, long Id)> As<T>(Phone phone, string email, string password) where T : _Base
        {
            var login = await LogIn(phone, email, password);
            return (Api<T>(phone, login.Key), login.AccountID);
        }

        /// <summary>The business's key and its company, as the server holds it.</summary>
        public static async Task<(string Key, Company Company)> Boss(Phone phone, string email = "boss@gym.test", string password = "secret1")
        {
            var login = await LogIn(phone, email, password);
            var company = (await Api<Connections>(phone, login.Key).GetAsync(accountId: login.AccountID, type: ConnectionTypes.Member)).Results[0].Company;
            return (login.Key, await Api<Companies>(phone, login.Key).GetAsync(company.Id));
        }

        public async ValueTask DisposeAsync()
        {
            Device.Dispose();
            await Server.DisposeAsync();
        }
    }
}
