/*
 * Shows a form for a new member's first name, surname and email, and creates that account and
 * books it onto a session in a single request. The session comes from the intent extras through
 * PopulateFromExtras. The Add button runs IsValid, and only a form that passes reaches
 * DoAddAndBook. A Confirmed or Pending booking returns to the calling activity under
 * RESULT_BOOKING with Result.Ok. A service error whose status code matches
 * CreateAccountStatus.EmailExists gets its own alert, and every other failure goes to
 * HandleException.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using TelraZo.Services.Exceptions;
using DalraNix.Extensions;
using DalraNix.Widgets;

namespace QuareDor.Controllers.Manager.AccountManagement
{
    [Activity(Label = "New member", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CreateAccountAndBookController : _BaseManagerController
    {
        // constants

        public const string KEY_SESSION = "DortebexManagerAndroid.Controllers.AccountManagement.CreateAccountAndBookController.KeySession";
        /// <summary>
        /// The calling activity reads the created booking from the result intent under this key.
        /// </summary>
        public const string RESULT_BOOKING = "QuareDor.Controllers.Manager.AccountManagement.CreateAccountAndBookController.Booking";

        // private properties

        Session _session;

        /// <summary>
        /// The three inputs are bound in SetUI, and IsValid and DoAddAndBook read them afterwards,
        /// so SetUI must have run first.
        /// </summary>
        EditTextWithIcon _txtFirstname;
        EditTextWithIcon _txtLastname;
        EditTextWithIcon _txtEmail;

        // protected methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView (Resource.Layout.CreateAccountAndBookLayout);
		}

        protected override void SetUI()
        {
            _txtFirstname = FindViewById<EditTextWithIcon>(Resource.Id.txtFirstname);
            // Capitalising each word suits names typed as several words.
            _txtFirstname.InputType = InputTypes.ClassText | InputTypes.TextFlagCapWords;
            _txtFirstname.Hint = "First name";

            _txtLastname = FindViewById<EditTextWithIcon>(Resource.Id.txtLastname);
            _txtLastname.InputType = InputTypes.ClassText | InputTypes.TextFlagCapWords;
            _txtLastname.Hint = "Surname";

            _txtEmail = FindViewById<EditTextWithIcon>(Resource.Id.txtEmail);
            _txtEmail.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
            _txtEmail.Hint = "Email";

            Button btnAdd = FindViewById<Button>(Resource.Id.btnAdd);
            // Validation runs on every tap, and a failed check shows its own alert and sends
            // nothing.
            btnAdd.Click += (object sender, EventArgs e) => 
			{
                if (this.IsValid())
                {
                    this.DoAddAndBook();
                }
            };
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            _session = extras.GetDataObject<Session>(CreateAccountAndBookController.KEY_SESSION);
        }

        // public methods

        public bool IsValid()
        {
            // The checks run in order and stop at the first failure, so only one alert appears.
            // With an empty first name and an email lacking "@", only the first-name alert shows.
            bool result = true;

            if (string.IsNullOrWhiteSpace(_txtFirstname.Text))
            {
                result = false;
                ShowAlert("Error", "Please enter the first name");
            }
            else if (string.IsNullOrWhiteSpace(_txtLastname.Text))
            {
                result = false;
                ShowAlert("Error", "Please enter the surname");
            }
            else if (string.IsNullOrWhiteSpace(_txtEmail.Text))
            {
                result = false;
                ShowAlert("Error", "Please enter the email address");
            }
            else if (!_txtEmail.Text.Contains("@"))
            {
                result = false;
                ShowAlert("Error", "Please enter a valid email address");
            }

            return result;
        }

        public void DoAddAndBook()
        {
            ShowLoading("Adding attendee...");

            // IsNullOrWhiteSpace has already rejected blank or whitespace-only input, so every
            // trimmed value is non-empty, and trimming cannot remove the "@" found earlier.
            string firstname = _txtFirstname.Text.Trim();
            string lastname = _txtLastname.Text.Trim();
            string email = _txtEmail.Text.Trim();

            this.DortebexApplication.Manager.Accounts
                .CreateAccountAndBookSession(firstname, lastname, email, _session.Id)
                .ContinueWith((r) =>
                {

                    this.HideLoading();

                    if (r.Exception == null)
                    {
                        // Confirmed and Pending both count as success, and any other status shows
                        // the alert and keeps the form open.
                        if (r.Result.Status == MelveDor.Api.Constants.BookingTypes.Confirmed || r.Result.Status == MelveDor.Api.Constants.BookingTypes.Pending)
                        {
                            var intent = new Intent(this, typeof(ClassManagement.AddAttendeeController));
                            intent.PutObjectExtra(CreateAccountAndBookController.RESULT_BOOKING, r.Result);

                            SetResult(Result.Ok, intent);
                            Finish();
                        }
                        else
                        {
                            ShowAlert("Error", "Sorry, it was not possible to create this account.", null);
                        }
                    }
                    else
                    {
                        // The task's Exception is an AggregateException, so the service error is
                        // looked for in its InnerException.
                        if (r.Exception.InnerException is ServiceException)
                        {
                            // Status code -1 is shown as "an account already exists". Any other
                            // ServiceException goes on to HandleException, which shows its message.
                            if (((ServiceException)r.Exception.InnerException).StatusCode == (long)TelraZo.Services.CreateAccountStatus.EmailExists)
                            {
                                ShowAlert("Account Exixts", "Sorry, but an account already exists using this email.", null);
                                // Returning here shows only the email-exists alert and skips the
                                // generic handler.
                                return;
                            }
                        }

                        HandleException(r.Exception, true);
                    }

                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

        }
    }
}
