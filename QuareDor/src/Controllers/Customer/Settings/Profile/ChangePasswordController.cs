/*
 * Lets a signed-in customer change their password. IsValid checks three text fields locally, then
 * the old password and the first new password go to the accounts service. The reply comes back on
 * the UI thread. A true result closes the screen, a false one shows a generic alert, and a failure
 * goes either to HandleError or to HandleException. The second new-password field is only compared
 * locally and is never sent.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TelraZo;
using TelraZo.Services.Exceptions;
using System;
using System.Threading.Tasks;

namespace QuareDor.Controllers.Customer.Settings.Profile
{
    [Activity(Label = "Change Password", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChangePasswordController : _BaseCustomerController
    {
        TextView _txtOldPassword;
        TextView _txtPassword1;
        TextView _txtPassword2;
        Button _btnSave;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.screen_customer_changepass);

            _txtOldPassword = FindViewById<TextView>(Resource.Id.txtOldPassword);
            _txtPassword1 = FindViewById<TextView>(Resource.Id.txtPassword1);
            _txtPassword2 = FindViewById<TextView>(Resource.Id.txtPassword2);
            _btnSave = FindViewById<Button>(Resource.Id.btnSave);

            // The button is the only way to start a save; nothing is sent until it is tapped and
            // IsValid passes.
            _btnSave.Click += BtnSave_Click;
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            if (IsValid())
            {
                ShowLoading("Updating your password");
                // Runs on the UI thread through the synchronization context scheduler, because the
                // handler closes the screen or shows alerts.
                DortebexApp.Customer.Accounts.ChangePasswordAsync(_txtOldPassword.Text, _txtPassword1.Text).ContinueWith((Task<bool> task) => 
                {
                    // Dismissed first, so the spinner goes away on every outcome before the screen
                    // closes or an alert appears.
                    HideLoading();
                    if(task.Exception == null)
                    {
                        if(task.Result)
                        {
                            // Only a true result closes the screen; on a false result the fields
                            // keep their text so the user can correct them.
                            Finish();
                        }
                        else
                        {
                            ShowAlert("Error", "Sorry, but we failed to change your password");
                        }
                    }
                    else
                    {
                        // The exception is an AggregateException, so the service error is found on
                        // InnerException.
                        if(task.Exception.InnerException is ServiceException)
                        {
                            HandleError(task.Exception.InnerException as ServiceException);
                        }
                        else
                        {
                            // Here the whole AggregateException is passed on, not its inner
                            // exception.
                            HandleException(task.Exception, true);
                        }
                    }
                },
                TaskScheduler.FromCurrentSynchronizationContext() );
            }
        }

        private bool IsValid()
        {
            // Returns false after at most one alert; for example, an empty current password stops
            // the checks there even if the new fields also disagree.
            bool isValid = true;
            // Checks stop at the first failure so only one alert is shown at a time; the match
            // check is ordinal and case-sensitive.
            if(string.IsNullOrEmpty(_txtOldPassword.Text))
            {
                isValid = false;
                ShowAlert("Error", "Please enter you current password");
            }
            else if (string.IsNullOrEmpty(_txtPassword1.Text))
            {
                isValid = false;
                ShowAlert("Error", "Please enter a new password");
            }
            else if (string.IsNullOrEmpty(_txtPassword2.Text))
            {
                isValid = false;
                ShowAlert("Error", "Please retype your new password");
            }
            else if(!_txtPassword1.Text.Equals(_txtPassword2.Text))
            {
                isValid = false;
                ShowAlert("Error", "The new password you entered does not match");
            }
            return isValid;
        }

        /// <summary>
        /// Status code -1 gets an alert showing the server's message; every other
        /// ServiceException goes to HandleException.
        /// </summary>
        private void HandleError(ServiceException ex)
        {
            // A status code of -1 is the one case whose server message is shown to the user as it
            // stands.
            if(ex.StatusCode == -1)
            {
                ShowAlert("Error", ex.StatusMessage);
            }
            else
            {
                HandleException(ex, true);
            }
        }
    }
}
