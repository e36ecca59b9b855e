/*
 * Read-only view of a connection's name and email, using the same layout as the edit screen with
 * every field disabled. Edit opens EditConnectionController for a result with request code 1. On
 * an Ok return, this screen either closes, when "deleted" is true, or reloads from the returned
 * "account" connection. Manage Documents opens EditDocsController with the same connection.
 * Xamarin.Essentials is set up in OnCreate, and permission results are passed to it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TelraZo.Utils;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using DalraNix.Widgets;
using Android;
using Android.Content.PM;
using Xamarin.Essentials;

namespace QuareDor.Controllers.Manager.MemberManagement
{
	[Android.App.Activity(Label = "View Details", WindowSoftInputMode = SoftInput.StateAlwaysHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class ViewConnectionController : _BaseManagerController
	{
		public const string KEY_ACCOUNT = "DortebexManagerAndroid.DortebexManagerAndroid.Controllers.MemberManagement.ViewConnectionController.KeyAccount";

		private EditTextWithIcon _textFirstname;
		private EditTextWithIcon _textLastname;
		private EditTextWithIcon _textEmail;

		private Connection _connection;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.edit_member);
            // Xamarin.Essentials must be set up with this activity before its APIs are used here.
            Xamarin.Essentials.Platform.Init (this, savedInstanceState);
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Essentials gets the permission results first, then the base class handles them as
            // usual.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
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

			SetTitle ("Connection");

			_textFirstname = FindEditTextWithIcon (Resource.Id.edit_member_controller_textfirstname);
			_textFirstname.Hint = "First name";
			var image = Resource.Mipmap.ic_account_grey600_36dp;
			_textFirstname.SetImage (image);
			SetReadOnly (_textFirstname, image);

			_textLastname = FindEditTextWithIcon (Resource.Id.edit_member_controller_textlastname);
			_textLastname.Hint = "Last name";
			image = Resource.Mipmap.ic_account_grey600_36dp;
			_textLastname.SetImage (image);
			SetReadOnly (_textLastname, image);

			_textEmail = FindEditTextWithIcon (Resource.Id.edit_member_controller_textemail);
			_textEmail.Hint = "Email address";
			_textEmail.InputType = Android.Text.InputTypes.TextVariationEmailAddress;
			image = Resource.Mipmap.ic_email_grey600_36dp;
			_textEmail.SetImage (image);
			SetReadOnly (_textEmail, image);

			var btn = FindButton (Resource.Id.edit_member_controller_btnDelete);
			// There is no delete on this screen; it is only reachable through the edit screen.
			btn.Visibility = ViewStates.Gone;

			var btnDocs = FindViewById<ActionButton> (Resource.Id.edit_member_controller_btnManageDocs);
			btnDocs.SetText ("Manage Documents");
			btnDocs.SetImage (Resource.Mipmap.ic_description_green_24dp);
			btnDocs.Click += EditDocs_Click;

			btn = FindButton (Resource.Id.edit_member_controller_btnSaveMember);
			btn.SetText ("Edit");
			btn.Click += EditSave_Click;

			LoadAccount ();

		}

		/// <summary>
		/// Only request code 1 with an Ok result is handled. "deleted" is checked first. If it is
		/// present but false, the screen neither closes nor reloads.
		/// </summary>
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			var deleted = false;
			base.OnActivityResult (requestCode, resultCode, data);

			if (requestCode == 1) {
				if (resultCode == Result.Ok) {
					if (data.Extras != null) {
						if (data.Extras.ContainsKey ("deleted")) {
							deleted = data.Extras.GetBoolean ("deleted");
							if (deleted) {
								Finish ();
							}
						} else if (data.Extras.ContainsKey ("account")) {
							_connection = data.Extras.GetDataObject<Connection> ("account");
							LoadAccount ();
						}
					}
				}
			}
		}

		/// <summary>
		/// Disabling the field and removing both kinds of focus stops the keyboard and caret from
		/// appearing, so the text cannot be edited.
		/// </summary>
		private void SetReadOnly (EditTextWithIcon editText, int imageResourceId)
		{
			editText.Enabled = false;
			editText.Focusable = false;
			editText.FocusableInTouchMode = false;
		}

		private void LoadAccount ()
		{
			// set the values based on the account
			if (_connection != null) {
				// The title becomes the full name, for example "Ann Lee".
				SetTitle ($"{_connection.Account.FirstName} {_connection.Account.LastName}");
				_textFirstname.Text = _connection.Account.FirstName;
				_textLastname.Text = _connection.Account.LastName;
				_textEmail.Text = _connection.Account.Email;
			}
		}

		#region Event Handlers

		private void EditDocs_Click (object sender, EventArgs e)
		{
			var args = new Bundle ();
			// The whole connection is passed on, not just its account.
			args.PutDataObject ("DortebexManagerAndroid.DortebexManagerAndroid.Controllers.MemberManagement.EditDocsController.KeyAccount", _connection);
			LaunchActivity (typeof (EditDocsController), args);
		}
		private void EditSave_Click (object sender, EventArgs e)
		{
			Bundle args = new Bundle ();
			args.PutDataObject (EditConnectionController.KEY_ACCOUNT, _connection);
			// Request code 1 matches the check in OnActivityResult; with any other code, the edit
			// result would be ignored.
			LaunchActivityForResult (typeof (EditConnectionController), args, 1);
		}

		#endregion

	}
}
