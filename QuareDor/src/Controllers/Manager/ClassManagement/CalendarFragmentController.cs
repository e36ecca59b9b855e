/*
 * Shows a month and week calendar with the class sessions for the chosen day, plus menu actions
 * for notifications and for adding a class. On each resume it refreshes the new-member-request
 * badge and loads the company, and only then fetches sessions for _currentDate. A date chosen in
 * either pager goes through DateChanged, which reloads only when the day differs. Loaded sessions
 * are kept in _sessions, which decides whether the list or the empty-state panel is visible.
 * Continuations run on the captured synchronization context so they can update views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using DalraNix.Widgets;
using QuareDor.Controllers.Manager.AccountManagement;
using QuareDor.Controllers.Manager.Notifications;
using QuareDor.Widget.Manager.Adapters;
using QuareDor.Widget.Manager.Adapters.Calendar;
using QuareDor.Widget.Manager.Calendar;

namespace QuareDor.Controllers.Manager.ClassManagement
{
	public class CalendarFragmentController : _BaseManagerFragment
	{
		/// <summary>
		/// Static text that is shown in the notification bar after each session load while it is
		/// non-blank. OnPause empties it, so it lasts only until the fragment is paused.
		/// </summary>
		public static string NOTIFICATION_MESSAGE = "";
		/// <summary>
		/// The day whose sessions are shown. DateChanged compares it by date only.
		/// </summary>
		DateTime _currentDate = DateTime.Today;
		/// <summary>
		/// Null until the first load completes. After that it is the list the adapter and
		/// UpdateCancelledSession work from.
		/// </summary>
		IList<Session> _sessions;

		const int REQUESTCODE_VIEWCLASS = 1;
		const int REQUESTCODE_CREATE_CLASS = 2;
		/// <summary>
		/// Null until LoadCompanyAsync completes. LaunchEditClass does nothing before then, and
		/// list taps pass it to ViewClassController.
		/// </summary>
		Company _company = null;

		DalraNix.Widgets.NotificationBar _notificationBar;
		MonthPagerLayout _monthPager;
		WeekPagerLayout _weekPager;
		BadgeView _badgeNotifications;

		public CalendarFragmentController () { }

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// Without this flag, OnCreateOptionsMenu is never called for this fragment.
			HasOptionsMenu = true;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return inflater.Inflate (Resource.Layout.fragment_calendar, container, false);
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			// Each new view starts back at today, so a day picked on an earlier view is not kept.
			_currentDate = DateTime.Today;
		}
		public override void OnPause ()
		{
			base.OnPause ();
			NOTIFICATION_MESSAGE = string.Empty;
			_notificationBar.SetMessage (string.Empty);
			_notificationBar.Hide ();
		}
		public override void OnResume ()
		{
			base.OnResume ();
			// The badge request runs in parallel with the company load; neither waits for the
			// other.
			LoadNewMemberRequestsCount ();
			// Sessions are fetched only after the company loads. If it fails, the loading
			// indicator is hidden, the error is handled, and the list is not refreshed.
			LoadCompanyAsync ().ContinueWith (a => {
				if (a.Exception == null) {
					GetSessions (_currentDate);
				} else {
					HideLoading ();
					HandleException (a.Exception);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext ());

		}


        /// <summary>
        /// The notifications item uses a custom 100x100 action view: an icon filling it, and a
        /// 50x50 badge pinned bottom-right. Taps on it are handled by relLayout.Click, not by
        /// OnOptionsItemSelected.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
			inflater.Inflate (Resource.Menu.menu_calendarview, menu);

			var itemNotifications = menu.Add ("View Notifications");
			itemNotifications.SetShowAsAction (Android.Views.ShowAsAction.Always);
			itemNotifications.SetShowAsActionFlags (ShowAsAction.Always);
			RelativeLayout relLayout = new RelativeLayout(this.Activity.ApplicationContext);
			relLayout.LayoutParameters = new RelativeLayout.LayoutParams(100,100);
			relLayout.Click += (sender, e) => {
				LaunchActivity (typeof(NotificationsListController));
			};
			itemNotifications.SetActionView (relLayout);

			var icon = new ImageView (this.Activity.ApplicationContext);
			RelativeLayout.LayoutParams iconParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			iconParams.AddRule (LayoutRules.AlignParentTop);
			iconParams.AddRule (LayoutRules.AlignParentLeft);
			var image = Resources.GetDrawable (Resource.Mipmap.ic_notifications_black_24dp);
			// A Multiply filter tints the black icon with colorSecondary; the add-class icon below
			// uses the same tint.
			image.SetColorFilter (Resources.GetColor (Resource.Color.colorSecondary), PorterDuff.Mode.Multiply);
			icon.SetImageDrawable (image);
			icon.LayoutParameters = iconParams;
			icon.SetPadding (15, 15, 15, 15);

			relLayout.AddView (icon);

			// The badge is created afresh each time the menu is built. LoadNewMemberRequestsCount
			// writes to this field.
			_badgeNotifications = new BadgeView (this.Activity.ApplicationContext);
			RelativeLayout.LayoutParams badgeParams = new RelativeLayout.LayoutParams (50, 50);
			badgeParams.AddRule (LayoutRules.AlignParentBottom);
			badgeParams.AddRule (LayoutRules.AlignParentRight);
			_badgeNotifications.LayoutParameters = badgeParams;
			_badgeNotifications.SetCount (null);
			relLayout.AddView (_badgeNotifications);

			// This item has no action view, so its taps reach OnOptionsItemSelected, which matches
			// them by title text.
			var itemCreateClass = menu.Add ("Add a class");
			itemCreateClass.SetShowAsAction (Android.Views.ShowAsAction.Always);
			itemCreateClass.SetShowAsActionFlags (ShowAsAction.Always);
			var img = Resources.GetDrawable (Resource.Mipmap.ic_add_black_24dp);
			img.SetColorFilter (Resources.GetColor (Resource.Color.colorSecondary), PorterDuff.Mode.Multiply);
			itemCreateClass.SetIcon (img);
			base.OnCreateOptionsMenu (menu, inflater);

		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// Items are told apart by their title strings, so a title change here must also be
			// made where the item is created.
			if (item.TitleFormatted.ToString () == "Notifications") {
				LaunchActivity (typeof(NotificationsListController));
			} else if (item.TitleFormatted.ToString () == "Add a class") {
				LaunchEditClass ();
			} 
			return base.OnOptionsItemSelected (item);
		}

		#region Controller Base

		protected override void SetUI ()
		{
			base.SetUI ();

			SetTitle ("Calendar");

			_monthPager = FindViewById<MonthPagerLayout> (Resource.Id.fr_calendar_monthPager);
			_weekPager = FindViewById<WeekPagerLayout> (Resource.Id.fr_calendar_weekPager);
			// Each pager is linked to the other, and both raise DateChanged, so a pick in either
			// view loads the same day.
			_monthPager.OnDateSelected += DateChanged;
			_monthPager.SetAssociatedWeekPager (_weekPager);
			_weekPager.OnDateSelected += DateChanged;
			_weekPager.SetAssociatedMonthPager (_monthPager);

			var items = FindListView (Resource.Id.fr_calendar_lvItems);
			// The list and the empty panel both start hidden. The first load chooses which one is
			// shown.
			items.Visibility = ViewStates.Gone;
			items.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) => {
				var list = sender as ListView;
				var adapter = list.Adapter as SessionsAdapter;
				var rowItem = adapter.GetRowItemAtPosition (e.Position);
				// A position with no row item is ignored.
				if (rowItem != null) {
					var data = new Bundle ();
					data.PutDataObject ("DortebexManagerAndroid.Controllers.ClassManagement.ViewClassController.KeySession", rowItem.RowData);
					data.PutDataObject ("DortebexManagerAndroid.Controllers.ClassManagement.ViewClassController.KeyCompany", _company);
					// navigate to the view class controller
					LaunchActivityForResult (typeof(ViewClassController), data, REQUESTCODE_VIEWCLASS);
				}

			};
			var itemMessages = FindLinearLayout (Resource.Id.fr_calendar_itemNoBookings);
			itemMessages.Visibility = ViewStates.Gone;

			var btnCreateBookingClass = FindButton (Resource.Id.fr_calendar_btn_create_booking);
			btnCreateBookingClass.Click += (object sender, EventArgs e) => {
				LaunchEditClass ();
			};

            _notificationBar = FindNotificationBar(Resource.Id.notification_bar);


        }
		private void LaunchEditClass()
		{
			// Defaults for a new class. It starts on the selected date at the current hour, for
			// example 14:xx today gives 14:00. It has 60 minutes, 10 places, a weekly separation
			// count of 1 and the company's currency. Nothing opens until _company has loaded.
			if (_company == null) return;
			var session = new Session {
				Start = _currentDate.AddHours(DateTime.Now.Hour),
				TotalSpacesAvailable = 10,
				Duration = 60,
				Reccurancy = new RepeatPattern () {
					SeparationCount=1
				},
				PriceCurrency = _company.Currency,
				LocationType = "offline"
			};
			var data = new Bundle ();
			data.PutDataObject ("DortebexManagerAndroid.Controllers.ClassManagement.EditClassController.KeySession", session);
			data.PutDataObject ("DortebexManagerAndroid.Controllers.ClassManagement.EditClassController.Company", _company);
			LaunchActivityForResult (typeof(EditClassController), data, REQUESTCODE_CREATE_CLASS);
		}
		/// <summary>
		/// Removes the session with the given Id from the cached list and redraws, switching to the
		/// empty panel when the last one goes. It does nothing if sessions have not loaded or the
		/// Id is not found.
		/// </summary>
		private void UpdateCancelledSession(string id)
		{
			if (_sessions != null) {
				var foundSession = _sessions.FirstOrDefault (x => x.Id.Equals (id));
				if (foundSession != null) {
					_sessions.Remove(foundSession);
					if (_sessions.Count > 0) SetBookings (); else SetNoBookings ();

				}
			}
		}

		#endregion

		#region Data

		/// <summary>
		/// An exception from GetCompanyAsync skips HideLoading here. The continuation in OnResume
		/// then hides it and handles the error.
		/// </summary>
		private async Task LoadCompanyAsync ()
		{
			ShowLoading ();
			_company = await DortebexApplication.Manager.Accounts.GetCompanyAsync ();
			HideLoading ();
		}
		private void GetSessions (DateTime date)
		{
			// The date is stored before the request, so _currentDate shows the requested day even
			// if the load fails.
			_currentDate = date;
			ShowLoading ("Loading...");
			DortebexApplication.Manager.Sessions.GetSessionsForCurrentCompany (date).ContinueWith (a => {
				
                HideLoading();
                if (a.Exception == null)
                {
                    OnSessionsLoaded(a.Result);
                }
                else
                {
                    HandleException(a.Exception);
                }
                // The pagers are enabled again after every load attempt, whether it worked or
                // failed.
                SetCalendarInteractionEnabled(true);
			}, TaskScheduler.FromCurrentSynchronizationContext ());
		}
		private void OnSessionsLoaded (IList<Session> sessions)
		{
			_sessions = sessions;
			// A whitespace-only message counts as none: the bar is cleared and hidden.
			if (!string.IsNullOrWhiteSpace (NOTIFICATION_MESSAGE)) {
				_notificationBar.SetMessage (NOTIFICATION_MESSAGE);
				_notificationBar.Show ();
			} else {
				_notificationBar.SetMessage (string.Empty);
				_notificationBar.Hide ();
			}

			if (_sessions.Count > 0) {
				SetBookings ();
			} else {
				SetNoBookings ();
			}
		}

		private void SetBookings ()
		{
			var items = FindListView (Resource.Id.fr_calendar_lvItems);
			// The adapter gets an array copy, so any later change to _sessions needs another
			// SetBookings call, as UpdateCancelledSession makes.
			items.Adapter = new SessionsAdapter (Activity, _sessions.ToArray ());
			items.Visibility = ViewStates.Visible;
			var itemMessages = FindLinearLayout (Resource.Id.fr_calendar_itemNoBookings);
			itemMessages.Visibility = ViewStates.Gone;
		}
		private void SetNoBookings ()
		{
			var items = FindListView (Resource.Id.fr_calendar_lvItems);
			items.Visibility = ViewStates.Gone;
			var itemMessages = FindLinearLayout (Resource.Id.fr_calendar_itemNoBookings);
			itemMessages.Visibility = ViewStates.Visible;
		}

		private void SetCalendarInteractionEnabled (bool enabled)
		{
			_weekPager.Enabled = enabled;
			_monthPager.Enabled = enabled;
		}


		/// <summary>
		/// Badge rules: a positive total shows the count, zero hides the badge, a null result
		/// clears the count, and a failed request hides it.
		/// </summary>
		private void LoadNewMemberRequestsCount ()
		{

			DortebexApplication.Manager.Notifications.GetNewMemberRequests ().ContinueWith (a => {
				if (a.Exception == null) {
					if (a.Result != null) {
						if (a.Result.TotalResults > 0) {
							_badgeNotifications.SetCount (a.Result.TotalResults);
						} else {
							_badgeNotifications.Visibility = ViewStates.Gone;
						}
					} else {
						_badgeNotifications.SetCount (null);
					}
				} else {
					_badgeNotifications.Visibility = ViewStates.Gone;
				}
			}, TaskScheduler.FromCurrentSynchronizationContext ());
		}
		#endregion

		#region Event Handlers
		private void DateChanged (object sender, DateEventArgs e)
		{
			// Compared by date only. For example, picking 10:00 on the day already shown at 00:00
			// does not reload; it just enables the pagers again.
			if (e.Date.Date != _currentDate.Date) {
				GetSessions (e.Date);
			} else {
				SetCalendarInteractionEnabled (true);
			}
		}
		#endregion
	}
}
