/*
 * Lets a manager change their password with two fields, old and new. A tap on Save runs
 * DoUpdatePassword, which calls Validate and, only if both fields are non-blank, UpdatePassword.
 * The service reply is handled on the UI thread: the screen closes on success, and otherwise an
 * alert is shown or the error is passed to HandleException.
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
			Label = "Change Password",
			ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
			WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	public class ChangePasswordController : _BaseManagerController
	{
		private EditTextWithIcon _textOldPassword;
		private EditTextWithIcon _textNewPassword;

		public ChangePasswordController() 
			: base()
		{ 
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView (Resource.Layout.change_password_manager);
		}

		protected override void SetUI()
		{
			base.SetUI ();

			SetTitle ("Change Password");

			_textOldPassword = FindEditTextWithIcon (Resource.Id.textChangePasswordOld);
			 _textOldPassword.Hint = "Old Password";
			 _textOldPassword.SetImage (Resource.Drawable.key);
			// The password variation masks the typed characters; the new-password field below uses
			// the same setting.
			_textOldPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;

			_textNewPassword = FindEditTextWithIcon (Resource.Id.textChangePasswordNew);
			_textNewPassword.Hint = "New Password";
			_textNewPassword.SetImage (Resource.Drawable.key);
			_textNewPassword.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;

			var buttonSave = FindButton (Resource.Id.buttonSave);
			buttonSave.SetText ("Save");
			buttonSave.Click += SavePassword_Click;
		}

		/// <summary>
		/// Checks only that both fields are non-blank. There is no length rule or confirm field
		/// here.
		/// </summary>
		private bool Validate()
		{
			var validated = true;

			if (string.IsNullOrWhiteSpace (_textOldPassword.Text)) 
			{
				// alert user
				ShowAlert("Error", "Please supply your old password");

				validated = false;
			}
			else if (string.IsNullOrWhiteSpace (_textNewPassword.Text)) 
			{
				// alert user
				ShowAlert("Error", "Please supply your new password");

				validated = false;
			}

			return validated;
		}

		private void UpdatePassword()
		{
			ShowLoading ("Saving your password...");

			// The texts are sent as typed. Validate rejects whitespace-only input but nothing is
			// trimmed, so leading or trailing spaces become part of the password.
			DortebexApplication.Manager.Accounts.ChangePasswordAsync(_textOldPassword.Text, _textNewPassword.Text).ContinueWith (taskSave => 
				{
					// Hidden before any branch, so the spinner is gone whether the screen closes
					// or an alert is shown.
					HideLoading();

					if(taskSave.Exception == null){

						// A false result is treated as a refused change, most likely a wrong old
						// password, and the screen stays open so the user can retry.
						if(taskSave.Result){

							Finish ();
						}else{

							ShowAlert("Error", "Sorry, but we were unable to change your password at this time. Please ensure you entered your old password correctly?");
						}
					}else{

						// Receives the task's AggregateException as it is; unlike the customer
						// screen, service errors get no separate handling here.
						HandleException(taskSave.Exception, true);
					}
				}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void DoUpdatePassword()
		{
			if (Validate ()) {
				UpdatePassword ();
			}
		}

		/// <summary>
		/// The only entry point for saving; all checks sit in DoUpdatePassword.
		/// </summary>
		private void SavePassword_Click(object sender, EventArgs e)
		{
			DoUpdatePassword ();
		}
	}
}
