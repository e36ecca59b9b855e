/*
 * Lists the member's notifications, reloaded on each resume, and routes a tapped one by its type.
 * The load continues on the UI synchronization context, so the continuation may update views
 * directly. It hides the spinner, hands a faulted request to HandleException, or fills the list
 * and switches between the list and its empty label.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Api.Constants;
using QuareDor.Controllers.Customer.Classes;
using QuareDor.Controllers.Customer.Companies;
using QuareDor.Widget.Customer.Adapters;

namespace QuareDor.Controllers.Customer.Notifications
{
    /// <summary>
    /// The member's notifications; a tap opens the gym of a new connection, or the class the
    /// notification is about.
    /// </summary>
    public class NotificationsController : _BaseCustomerFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_customer_notifications, container, false);
        }

        protected override void SetUI()
        {
            base.SetUI();
            // The title is the same FRAGMENT_NOTIFICATIONS constant that
            // NotificationLaunchController sets as the fragment to open.
            SetTitle(CustomerHostController.FRAGMENT_NOTIFICATIONS);

            FindListView(Resource.Id.notifications_list).ItemClick += (sender, e) =>
            {
                var notification = ((NotificationsAdapter)((ListView)sender).Adapter)[e.Position];
                var extras = new Bundle();
                // A new connection opens the gym by company id. Any other type opens the class
                // only when it carries a SessionId, so a notification with neither does nothing on
                // tap.
                if (notification.Type == NotificationTypes.NewConnectionMade)
                {
                    extras.PutLong(CompanyController.COMPANY_ID_KEY, notification.Company.Id);
                    LaunchActivity(typeof(CompanyController), extras);
                }
                else if (notification.SessionId != null)
                {
                    extras.PutString(ClassDetailController.SESSION_ID_KEY, notification.SessionId);
                    LaunchActivity(typeof(ClassDetailController), extras);
                }
            };
        }

        public override void OnResume()
        {
            base.OnResume();
            LoadNotifications();
        }

        void LoadNotifications()
        {
            ShowLoading();
            // FromCurrentSynchronizationContext captures the context of the calling thread, here
            // the UI thread from OnResume, so the continuation runs there.
            DortebexApplication.Customer.Notifications.GetNotifications().ContinueWith(task =>
            {
                HideLoading();
                // Exception is set only for a faulted task. Returning here avoids reading Result,
                // which would throw again.
                if (task.Exception != null)
                {
                    HandleException(task.Exception);
                    return;
                }

                var list = FindListView(Resource.Id.notifications_list);
                list.Adapter = new NotificationsAdapter(Activity, task.Result.ToArray());
                // With no notifications, the list is hidden and the empty label shows; with any,
                // the reverse.
                list.Visibility = task.Result.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
                FindTextView(Resource.Id.notifications_empty).Visibility = task.Result.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
