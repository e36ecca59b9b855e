/*
 * Shows and edits a manager's sign-in email and the company's confirm-new-people flag, then saves
 * both through the manager Accounts service. PopulateFromExtras reads the Account and Company from
 * the launch extras. SetUI looks up and labels the views, and LoadAccountSettings then copies
 * those objects into them. Save runs Validate on the email; if it passes, UpdateAccountSettings
 * writes the fields back into the same objects and sends both updates together. The screen closes
 * only when both updates succeed, and Change Password opens a separate screen.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using TelraZo.Services;
using QuareDor;
using DalraNix.Extensions;
using DalraNix.Widgets;

namespace QuareDor.Controllers.Manager.Settings
{
	[Activity(
			Label = "Account Settings",
			ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
			WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	public class AccountSettingsController : _BaseManagerController
	{
		/// <summary>
		/// Extras keys under which callers store the Account and Company that are read back with
		/// GetDataObject; a missing key leaves the matching field null.
		/// </summary>
		public const string KEY_ACCOUNT = "DortebexManagerAndroid.Controllers.Settings.AccountController.Account";
		public const string KEY_COMPANY = "DortebexManagerAndroid.Controllers.Settings.AccountController.Company";

		// Account details
		private EditTextWithIcon _textEmail;

		private Switch _switchConfirmMembers;

		Account _account = null;
		Company _company = null;

		public AccountSettingsController() 
			: base()
		{ 
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView (Resource.Layout.account_settings_manager);
		}

		protected override void PopulateFromExtras (Bundle extras)
		{
			base.PopulateFromExtras (extras);

			if (extras != null) 
			{
				if (extras.ContainsKey (KEY_ACCOUNT)) {
					_account = extras.GetDataObject<Account> (KEY_ACCOUNT);
				}

				if (extras.ContainsKey(KEY_COMPANY))
				{
					_company = extras.GetDataObject<Company>(KEY_COMPANY);
				}
			}
		}

		protected override void SetUI()
		{
			base.SetUI ();

			SetTitle ("Account Settings");

			var title = FindTextView(Resource.Id.textTitleSettings);
			title.SetText("SIGN IN DETAILS");

			_textEmail = FindEditTextWithIcon (Resource.Id.textSettingsEmail);
			_textEmail.Hint = "Email address";
			_textEmail.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationEmailAddress;
			_textEmail.SetImage (Resource.Drawable.email);

			var buttonPassword = FindActionButton (Resource.Id.buttonChangePassword);
			buttonPassword.SetContent ("Change Password", Resource.Drawable.key);
			buttonPassword.Click+= ChangePassword_Click;

			title = FindTextView(Resource.Id.textTitleMembers);
			title.SetText("MEMBERS");

			var textConfirmMembers = FindTextView(Resource.Id.textSettingsConfirmPeople);
			textConfirmMembers.SetText("Confirm new people");

			_switchConfirmMembers = FindSwitch(Resource.Id.switchSettingsApprovials);
			// Starts off; LoadAccountSettings overwrites it only when a Company was passed in.
			_switchConfirmMembers.Checked = false;

			var textConfirmMembersHint = FindTextView(Resource.Id.textSettingsConfirmPeopleHint);
			textConfirmMembersHint.SetText("If this is switched on, you must confirm people before they can book any classes.");

			var buttonSave = FindButton (Resource.Id.buttonSave);
			buttonSave.SetText ("Save");
			buttonSave.Click += Save_Click;

			// Load account settings
			LoadAccountSettings ();
		}

		private void LoadAccountSettings()
		{
			if (_account != null) {
				_textEmail.Text = _account.Email;
			}

			if (_company != null)
			{
				_switchConfirmMembers.Checked = _company.ConfirmMembers;
			}
		}

		private bool Validate()
		{
			var validated = true;

			// A blank or whitespace email gets the required alert; otherwise the only format check
			// is for an '@', so "ab" is rejected while "a@b" passes. The else-if keeps it to one
			// alert per attempt.
			if (string.IsNullOrWhiteSpace (_textEmail.Text)) 
			{
				validated = false;

				ShowAlert(Resource.String.error, Resource.String.account_email_required);
			}
			else if(!_textEmail.Text.Contains("@"))
			{
				validated = false;

				ShowAlert(Resource.String.error, Resource.String.account_email_invalid);
			}

			return validated;
		}

		private void UpdateAccountSettings()
		{
			ShowLoading ("Updating your settings...");

			// The edits go into the instances received from the extras, and those same instances
			// are what get sent.
			_account.Email = _textEmail.Text;
			_company.ConfirmMembers = _switchConfirmMembers.Checked;

			// Both requests start at once; WhenAll completes after both, and its Exception is
			// non-null if either faulted.
			var tasks = new Task[]
			{
				DortebexApplication.Manager.Accounts.UpdateAccountAsync(_account),
				DortebexApplication.Manager.Accounts.UpdateCompany(_company)
			};

			// Continuing on the captured synchronization context runs HideLoading, Finish and
			// HandleException on the UI thread; on failure the screen stays open with the user's
			// edits.
			Task.WhenAll(tasks).ContinueWith(all =>
				{
					HideLoading ();

					if (all.Exception == null) {
						Finish ();
					} else {
						HandleException(all.Exception, true);
					}
				}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void Save_Click(object sender, EventArgs e)
		{
			if (Validate ()) {
				UpdateAccountSettings ();
			}
		}

		private void ChangePassword_Click(object sender, EventArgs e)
		{
			LaunchActivity (typeof(ChangePasswordController));
		}
	}
}
