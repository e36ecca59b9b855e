/*
 * Edit form for a connection's account first name, last name and email, shared in layout with the
 * read-only view screen. The connection comes in through extras under KEY_ACCOUNT, and LoadAccount
 * fills the fields once SetUI has found them. Save validates, trims the text into the account,
 * updates it through the accounts service, and returns the connection under "account". Delete asks
 * for confirmation, removes the connection, and returns "deleted" set to true. Both close with
 * Result.Ok, which ViewConnectionController reads.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using TelraZo.Utils;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using DalraNix.Widgets;
using Android.Media;
using Android.Provider;
using Android.Content;

namespace QuareDor.Controllers.Manager.MemberManagement
{
	[Android.App.Activity(Label = "Connection", WindowSoftInputMode = SoftInput.StateAlwaysHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class EditConnectionController : _BaseManagerController
	{
		/// <summary>
		/// Extras key that ViewConnectionController also uses when it opens this screen.
		/// </summary>
		public const string KEY_ACCOUNT = "DortebexManagerAndroid.DortebexManagerAndroid.Controllers.MemberManagement.EditConnectionController.KeyAccount";

		private EditTextWithIcon _textFirstname;
		private EditTextWithIcon _textLastname;
		private EditTextWithIcon _textEmail;

		/// <summary>
		/// Stays null if the extras lack KEY_ACCOUNT. Save and Delete need it to be set.
		/// </summary>
		private Connection _connection;

		public EditConnectionController () { }

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.edit_member);
		}

		protected override void PopulateFromExtras (Bundle extras)
		{
			base.PopulateFromExtras (extras);
			if (extras != null) {
				if (extras.ContainsKey (KEY_ACCOUNT)) {
					_connection = extras.GetDataObject<Connection> (KEY_ACCOUNT);
				}
			}
		}

		protected override void SetUI ()
		{
			base.SetUI ();

			SetTitle ("Edit Details");

			_textFirstname = FindEditTextWithIcon (Resource.Id.edit_member_controller_textfirstname);
			_textFirstname.Hint = "First name";
			// CapWords capitalises the first letter of each word typed.
			_textFirstname.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagCapWords;
			_textFirstname.SetImage (Resource.Mipmap.ic_account_grey600_36dp);

			_textLastname = FindEditTextWithIcon (Resource.Id.edit_member_controller_textlastname);
			_textLastname.Hint = "Last name";
			_textLastname.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagCapWords;
			_textLastname.SetImage (Resource.Mipmap.ic_account_grey600_36dp);

			_textEmail = FindEditTextWithIcon (Resource.Id.edit_member_controller_textemail);
			_textEmail.Hint = "Email address";
			_textEmail.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationEmailAddress;
			_textEmail.SetImage (Resource.Mipmap.ic_email_grey600_36dp);

			var btn = FindButton (Resource.Id.edit_member_controller_btnDelete);
			// The HTML underline makes the button look like a link.
			btn.SetHtml ("<u>Delete this person</u>");
			btn.Click += Delete_Click;

			var btnDocs = FindViewById<ActionButton> (Resource.Id.edit_member_controller_btnManageDocs);
			// The shared layout has a documents button that this screen does not use, so it is
			// hidden.
			btnDocs.Visibility = ViewStates.Gone;

			btn = FindButton (Resource.Id.edit_member_controller_btnSaveMember);
			btn.SetText ("Save");
			btn.Click += EditSave_Click;

			// Must come after the field lookups above, since LoadAccount writes into them.
			LoadAccount ();

		}

		private void LoadAccount ()
		{
			// set the values based on the account
			if (_connection != null) {
				// Reads through Account, so a connection with a null Account cannot be shown.
				_textFirstname.Text = _connection.Account.FirstName;
				_textLastname.Text = _connection.Account.LastName;
				_textEmail.Text = _connection.Account.Email;
			}
		}
		/// <summary>
		/// Checks run in order and stop at the first failure, so only one alert is shown. The first
		/// and last names reject whitespace-only input, but the email only rejects null or empty.
		/// </summary>
		private bool Validate ()
		{
			if (string.IsNullOrWhiteSpace (_textFirstname.Text)) {
				ShowAlert ("Error", "Please enter the first name.");
				return false;
			} else if (string.IsNullOrWhiteSpace (_textLastname.Text)) {
				ShowAlert ("Error", "Please enter the last name.");
				return false;
			} else if (string.IsNullOrEmpty (_textEmail.Text)) {
				ShowAlert ("Error", "Please enter the email.");
				return false;
			} else if (!ValidationUtils.IsEmailValid (_textEmail.Text)) {
				ShowAlert ("Error", "Please enter a valid email address.");
				return false;
			}
			// Validation ok
			return true;
		}
		/// <summary>
		/// If validation fails, an alert is shown and no request is made; the screen stays open.
		/// </summary>
		private async Task AttemptSave ()
		{
			if (Validate ()) {
				await Save ();
			}
		}

		private async Task Save ()
		{
			ShowLoading ("Updating details...");
			// The trimmed values are written into the connection before the request. For example,
			// " Ann " becomes "Ann". If the update fails, the in-memory connection still holds the
			// edits.
			_connection.Account.FirstName = _textFirstname.Text.Trim ();
			_connection.Account.LastName = _textLastname.Text.Trim ();
			_connection.Account.Email = _textEmail.Text.Trim ();
			try {
				var result = await DortebexApplication.Manager.Accounts.UpdateAccountAsync (_connection.Account);
				HideLoading ();

				// A false result hides the loading indicator and keeps the screen open, with no
				// message.
				if (result) {
					var bundle = new Bundle ();
                    // ViewConnectionController.OnActivityResult reads this key to refresh its
                    // fields.
                    bundle.PutDataObject("account", _connection);
                    var data = new Intent ();
					data.PutExtras (bundle);
					SetResult (Android.App.Result.Ok, data);
					Finish ();
				}


			} catch (System.Exception ex) {
				HideLoading ();
				HandleException (ex, true);
			}

		}
		private void Delete ()
		{
			// The delete runs only from the confirm callback; dismissing the dialog does nothing.
			ShowAlert ("Confirm delete", "Are you sure you want to delete this member? This will also remove them from any classes that they are currently booked onto.", dialog => {
				ShowLoading ("Deleting member...");
				// The continuation runs on the captured UI context because it updates views and
				// finishes the activity.
				DortebexApplication.Manager.Accounts.RemoveAccountAsync (_connection).ContinueWith (a => {
					HideLoading ();
					if (a.Exception == null) {
						var bundle = new Bundle ();
						// This flag tells the caller to close too, since the connection no longer
						// exists.
						bundle.PutBoolean ("deleted", true);
						var data = new Intent ();
						data.PutExtras (bundle);
						SetResult (Android.App.Result.Ok, data);
						Finish ();
					} else {
						HandleException (a.Exception, true);
					}
				}, TaskScheduler.FromCurrentSynchronizationContext ());
			});
		}

		#region Event Handlers

		private void Delete_Click (object sender, EventArgs e)
		{
			Delete ();
		}
		/// <summary>
		/// An async void handler is needed for the Click event. Save catches its own exceptions, so
		/// a failed request reaches HandleException rather than the event loop.
		/// </summary>
		private async void EditSave_Click (object sender, EventArgs e)
		{
			await AttemptSave ();
		}

		#endregion

	}
}
