/*
 * Lets a manager add a person to a class session, either by choosing an existing account or by
 * creating a new one. Each choice opens its own screen for a result, with the session copied into
 * the extras. When that screen returns Ok, its booking is moved to a fresh intent under
 * RESULT_BOOKING and this screen closes with it. Cancelled results leave this screen open so the
 * other path can still be tried.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using DalraNix.Widgets;
using QuareDor.Controllers.Manager.AccountManagement;
using QuareDor.Widget.Manager.Adapters;

namespace QuareDor.Controllers.Manager.ClassManagement
{
	[Android.App.Activity(Label="Add attendee", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class AddAttendeeController : _BaseManagerController
	{
		/// <summary>
		/// Extras key under which the caller supplies the session; it is read in
		/// PopulateFromExtras.
		/// </summary>
		public const string KEY_SESSION = "DortebexManagerAndroid.Controllers.ClassManagement.AddAttendeeController.KeySession";
		/// <summary>
		/// The two request codes tell OnActivityResult which child screen reported back, and so
		/// which extras key holds its booking.
		/// </summary>
		const int REQUESTCODE_ADDEXISTING = 1;
		const int REQUESTCODE_ADDNEW = 2;
		/// <summary>
		/// Key under which the booking goes back to the caller of this screen.
		/// </summary>
		public const string RESULT_BOOKING = "tarkeCustomerAndroid.Controllers.Manager.ClassManagement.AddAttendeeController.Booking";

		/// <summary>
		/// Set only from the extras. While it is null, neither button does anything.
		/// </summary>
		private Session _session;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.add_attendee_class);
		}

		protected override void PopulateFromExtras (Bundle extras)
		{
			_session = extras.GetDataObject<Session> (KEY_SESSION);
		}

		protected override void SetUI ()
		{
			base.SetUI ();

			var btn = FindViewById<ActionButton> (Resource.Id.attendee_controller_browseaccounts);
			btn.SetText ("Choose an existing person");
			btn.SetImage (Resource.Mipmap.ic_account_search_green_36dp);
			btn.Click += (object sender, EventArgs e) => {
				// With no session to pass on, the tap is ignored rather than opening a screen that
				// has nothing to book into.
				if (_session != null) {
					var data = new Bundle ();
					data.PutDataObject ("QuareDor.Controllers.Customer.AccountManagement.ChooseAccountAndBookController.KeySession", _session);
					LaunchActivityForResult (typeof(ChooseAccountAndBookController), data, REQUESTCODE_ADDEXISTING);
				}
			};
			btn = FindViewById<ActionButton> (Resource.Id.attendee_controller_browseaccounts1);
			btn.SetText ("Add a new person");
			btn.SetImage (Resource.Mipmap.ic_account_plus_green_36dp);
			btn.Click += (object sender, EventArgs e) => {
				if (_session != null) {
					var data = new Bundle ();
					data.PutDataObject ("DortebexManagerAndroid.Controllers.AccountManagement.CreateAccountAndBookController.KeySession", _session);
					LaunchActivityForResult (typeof(CreateAccountAndBookController), data, REQUESTCODE_ADDNEW);
				}

			};
		}
		/// <summary>
		/// Only Result.Ok does anything. A request code other than the two known ones still closes
		/// with Ok, but the intent carries no booking.
		/// </summary>
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			Intent returnData = null;
			if (resultCode == Result.Ok) {
				// A new intent carries just the booking, so no other extras from the child screen
				// reach the caller.
				returnData = new Intent (this, typeof(AddAttendeeController));
				switch (requestCode) {
				case REQUESTCODE_ADDEXISTING:
					returnData.PutObjectExtra (RESULT_BOOKING, data.GetObjectExtra<Booking> ("QuareDor.Controllers.Manager.AccountManagement.ChooseAccountAndBookController.Booking"));
					break;
				case REQUESTCODE_ADDNEW:
					returnData.PutObjectExtra (RESULT_BOOKING, data.GetObjectExtra<Booking> ("QuareDor.Controllers.Manager.AccountManagement.CreateAccountAndBookController.Booking"));
					break;
				}

				// The result passed on is the Ok that was received, and Finish follows so the
				// caller gets it at once.
				SetResult (resultCode, returnData);
				Finish ();
			}
		}
	}
}
