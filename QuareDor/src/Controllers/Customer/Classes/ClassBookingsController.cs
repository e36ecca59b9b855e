/*
 * Fragment that lists the customer's class bookings, from today up to one year ahead. OnCreate
 * fixes the date range, SetUI wires the list, the empty-state panel and the notification bar, and
 * OnViewCreated starts one asynchronous load. When the load returns, Success shows or clears the
 * banner stored in the static NOTIFICATION_MESSAGE, then shows either the list or the empty-state
 * panel. The toolbar items and the empty-state button hand navigation to the hosting
 * CustomerHostController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using DalraNix.Services;
using DalraNix.Widgets;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Customer.Adapters;

namespace QuareDor.Controllers.Customer.Classes
{
    public class ClassBookingsController : _BaseCustomerFragment
    {
        /// <summary>
        /// Stays at midnight of the day the fragment was created, so the query always spans exactly
        /// one calendar year from that day.
        /// </summary>
        DateTime _currentDate;
        IList<Booking> _bookings;
		//Views
        private NotificationBar _notificationBar;
        /// <summary>
        /// Shared across instances and written from outside this class; it is read once per load in
        /// Success and cleared in OnPause, so a message appears for at most one visit.
        /// </summary>
        public static string NOTIFICATION_MESSAGE = "";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _currentDate = DateTime.Today;
            _bookings = new List<Booking>();

            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_customer_classes_bookings, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            LoadBookings();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The XML menu is inflated first, and the two action items are then added in code.
            // Their titles are what OnOptionsItemSelected matches on.
            inflater.Inflate(Resource.Menu.menu_customer_classes, menu);//createOptionsMenu from XML!
            var toolNotifications = menu.Add("Notifications");
            toolNotifications.SetShowAsAction(ShowAsAction.Always);
            toolNotifications.SetShowAsActionFlags(ShowAsAction.Always);
            var iconNotifications = Resources.GetDrawable(Resource.Drawable.icon_bar_notification);
            // Multiply tints the white parts of the icon to dark grey and keeps transparent areas
            // transparent.
            iconNotifications.SetColorFilter(Resources.GetColor(Resource.Color.colorDarkGrey), Android.Graphics.PorterDuff.Mode.Multiply);
            toolNotifications.SetIcon(iconNotifications);
            var toolFindClass = menu.Add("Find a class");
            toolFindClass.SetShowAsAction(ShowAsAction.Always);
            toolFindClass.SetShowAsActionFlags(ShowAsAction.Always);
            var iconFindClass = Resources.GetDrawable(Resource.Drawable.icon_bar_search);
            iconFindClass.SetColorFilter(Resources.GetColor(Resource.Color.colorDarkGrey), Android.Graphics.PorterDuff.Mode.Multiply);
            toolFindClass.SetIcon(iconFindClass);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Items are recognised only by their title text, so these strings must match the
            // titles given in OnCreateOptionsMenu exactly. Any other item goes straight to the
            // base handler.
            if (item.TitleFormatted.ToString() == "Notifications")
            {
                // Assumes the fragment is hosted by a CustomerHostController; the cast gives null
                // under any other activity.
                var host = Activity as CustomerHostController;
                host.ShowNotifications();
            }
            else if (item.TitleFormatted.ToString() == "Find a class")
            {
                var host = Activity as CustomerHostController;
                host.ShowInitialFindAClass();
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void SetUI()
        {
            SetTitle("My Bookings");

			ListView lv_Sessions = FindListView(Resource.Id.fragment_customer_classes_bookings_upcoming_listview);
            // Both the list and the empty-state panel start hidden, so neither shows until the
            // load result decides which one appears.
            lv_Sessions.Visibility = ViewStates.Gone;
			lv_Sessions.ItemClick += (sender, e) =>
			{
                var adapter = (sender as ListView).Adapter as Widget.Customer.Adapters.BookingsAdapter;
                var rowItem = adapter.GetRowItemAtPosition(e.Position);
                // Only rows of type Item carry a booking to open; rows of any other type are
                // ignored. The session id is the only data passed to the detail screen.
                if (rowItem != null && rowItem.Type == ListRowType.Item)
                {
                    var item = rowItem.RowData;
                    Bundle extras = new Bundle();
                    extras.PutString("ClassDetailController_SessionID", item.Session.Id);
                    LaunchActivity(typeof(ClassDetailController), extras);
                }


			};

            LinearLayout linNoRes = FindLinearLayout(Resource.Id.fragment_customer_classes_bookings_upcoming_NoRes);
            linNoRes.Visibility = ViewStates.Gone;
            var findAClass = FindButton(Resource.Id.fragment_customer_classes_bookings_upcoming_NoRes_Button);
            findAClass.Click += delegate
            {
                var host = Activity as CustomerHostController;
                host.ShowInitialFindAClass();
            };
            _notificationBar = FindNotificationBar(Resource.Id.fragment_customer_classes_bookings_NotificationBar);
        }

        public override void OnPause()
        {
            base.OnPause();
            NOTIFICATION_MESSAGE = string.Empty;
            _notificationBar.SetMessage(string.Empty);
            _notificationBar.Hide();
        }

        private void LoadBookings()
        {
            ShowLoading();

            // The continuation is scheduled on the synchronization context captured here, so it
            // runs on the UI thread and may touch views. This assumes LoadBookings is called from
            // the UI thread.
            DortebexApplication.Customer.Bookings.GetBookings(_currentDate, _currentDate.AddYears(1)).ContinueWith(task =>
            {
                HideLoading();

                // task.Exception is an AggregateException, so HandleException gets a wrapper rather
                // than the inner error.
                if (task.Exception == null)
                {
                    Success(task.Result);
                }
                else
                {
                    HandleException(task.Exception);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void Success(IList<Booking> bookings)
        {
            _bookings = bookings;
            // A message of only whitespace counts as empty, and the bar is then explicitly cleared
            // and hidden.
            if (string.IsNullOrWhiteSpace(NOTIFICATION_MESSAGE) == false)
            {
                _notificationBar.SetMessage(NOTIFICATION_MESSAGE);
                _notificationBar.Show();
            }
            else
            {
                _notificationBar.SetMessage(string.Empty);
                _notificationBar.Hide();
            }
            // An empty result from the service shows the panel with the find-a-class button
            // instead of an empty list.
            if (_bookings.Count > 0)
                SetBookings();
            else
                SetNoBookings();
        }


        private void SetBookings()
        {
            ListView lv_Sessions = FindListView(Resource.Id.fragment_customer_classes_bookings_upcoming_listview);
            // A fresh adapter is built over an array copy each time, so later changes to _bookings
            // do not reach the list.
            lv_Sessions.Adapter = new Widget.Customer.Adapters.BookingsAdapter(Activity, _bookings.ToArray());
            lv_Sessions.Visibility = ViewStates.Visible;
            LinearLayout linNoRes = FindLinearLayout(Resource.Id.fragment_customer_classes_bookings_upcoming_NoRes);
            linNoRes.Visibility = ViewStates.Gone;
		}

        private void SetNoBookings()
        {
            ListView lv_Sessions = FindListView(Resource.Id.fragment_customer_classes_bookings_upcoming_listview);
            lv_Sessions.Visibility = ViewStates.Gone;
            LinearLayout linNoRes = FindLinearLayout(Resource.Id.fragment_customer_classes_bookings_upcoming_NoRes);
            linNoRes.Visibility = ViewStates.Visible;
		}

    }
}
