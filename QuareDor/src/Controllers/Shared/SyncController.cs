using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MelveDor.Client;
using QuareDor.Controllers.Customer;
using QuareDor.Controllers.Manager;
using QuareDor.Controllers.Member.Login;

namespace QuareDor.Controllers.Shared
{
    /// <summary>
    /// The launcher: checks the stored sign-in with the platform and opens the manager's or the
    /// member's home, or the log-in screen when nobody is signed in.
    /// </summary>
    [Activity(Label = "BookFit", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SyncController : _SharedBaseController
    {
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var accounts = DortebexApp.Customer.Accounts;
            bool isLoggedIn = false;
            try
            {
                isLoggedIn = await accounts.IsLoggedIn();
            }
            catch (ApiException)
            {
                // The platform's other errors (an unreachable server among them) lead to the
                // log-in screen too; a refused sign-in was cleared by the service and is false.
            }

            Type home = !isLoggedIn ? typeof(LoginController)
                : accounts.HasCompany ? typeof(ManagerHostController)
                : typeof(CustomerHostController);
            LaunchActivity(home, ActivityFlags.ClearTask | ActivityFlags.NewTask);
        }
    }
}
