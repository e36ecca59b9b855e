using System;
using System.Threading.Tasks;
using AndroidStandIn;
using Dortebex.Stubs.Server;
using Stripe;
using TelraZo;

namespace Dortebex.Example
{
    /// <summary>
    /// The start: the platform's server stand-in in process, the app's settings pointed at it, the
    /// app on the phone stand-in, and the phone's console on standard input.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            await using var server = await PlatformServer.StartAsync();
            using var device = StartApp(server);
            Device.RunConsole(device, Console.In, Console.Out);
        }

        /// <summary>
        /// Points the app at the server and starts it from its launcher on a new phone.
        /// </summary>
        public static Device StartApp(RunningServer server, string storageDir = null)
        {
            SharedAppSettings.Init(new SharedAppSettings
            {
                PLATFORM_APIURL = server.BaseUrl,
                PLATFORM_PARTNERKEY = server.PartnerKey,
                PLATFORM_CANCELLATION_URL = server.BaseUrl + "/account/cancel"
            });
            StripeConfiguration.StripeClient = new StripeClient(SharedAppSettings.Current.STRIPE_KEY_PUBLISHABLE, apiBase: server.StripeBaseUrl, filesBase: server.StripeBaseUrl);

            var device = new Device(typeof(QuareDor.DortebexApplication).Assembly, storageDir);
            device.Start();
            return device;
        }
    }
}
