using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace QuareDor.Controllers.Customer.Notifications
{
    /// <summary>
    /// Where a tapped push notification lands for a member: the home screen opened on its
    /// notifications.
    /// </summary>
    [Activity(Label = "NotificationLaunchController", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class NotificationLaunchController : _BaseCustomerController
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            CustomerHostController.FragmentToOpen = CustomerHostController.FRAGMENT_NOTIFICATIONS;
            LaunchActivity(typeof(CustomerHostController), ActivityFlags.ClearTask | ActivityFlags.NewTask);
        }
    }
}
