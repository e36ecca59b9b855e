/*
 * Confirms cancelling a class, either a single session or that session and all later ones, and
 * lets the manager edit the message sent with it. PopulateFromExtras reads the Session and the
 * cancel-all flag, and SetUI uses both to fill in the heading and a default message, so SetUI
 * depends on them already being set. The button sends the session id, the flag and the trimmed
 * message to the manager sessions service. Only a true result ends the screen with Result.Ok,
 * which the options screen passes on to its own caller.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

using System.Threading.Tasks;

using TelraZo;

using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;

using DalraNix.Widgets;
using DalraNix.Extensions;

namespace QuareDor.Controllers.Manager.ClassManagement
{
    [Activity(Label = "CancelClassController")]
    public class CancelClassController : _BaseManagerController
    {
        public CancelClassController() : base()
        {
        }

        /// <summary>
        /// This has the same string value as CancelClassOptionsController.KEY_SESSION, so a session
        /// stored by that screen is read here. Both values must change together.
        /// </summary>
        public const string KEY_SESSION = "DortebexManagerAndroid.Controllers.ClassManagement.CancelClassController.KeySession";
        public const string KEY_CANCELALL = "DortebexManagerAndroid.Controllers.ClassManagement.CancelClassController.KeyCancelAll";

        private Session _session;
        private bool _cancelAll;
        private EditText _txtMessage;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.CancelSessionDetails);
        }

        protected override void SetUI()
        {
            base.SetUI();

            SetTitle(_cancelAll ? "Cancel series" : "Cancel one class");

            var textHeading = this.FindViewById<TextView>(Resource.Id.textHeading);
            _txtMessage = this.FindViewById<EditText>(Resource.Id.textMessage);

            if (_cancelAll)
            {
                // The layout's heading text is used as the format string, so it must contain a {0}
                // placeholder. The inner format shows the session start as abbreviated weekday,
                // day, abbreviated month and year, then the 24-hour time.
                textHeading.Text = string.Format(textHeading.Text, string.Format("any classes on or after {0:ddd d MMM yyyy} at {0:HH:mm}", _session.Start));
                // {0} appears twice, so the class name both opens the message and names the
                // cancelled series. {1:dddd} gives the full weekday name of the start.
                _txtMessage.Text = string.Format("{0} cancelled. Unfortunately all {0} on {1:dddd} at {1:HH:mm} has been cancelled, apologies for any inconvenience this may cause.", _session.Name, _session.Start);
            }
            else
            {
                textHeading.Text = string.Format(textHeading.Text, string.Format("this class on {0:ddd d MMM yyyy} at {0:HH:mm}", _session.Start));
                _txtMessage.Text = string.Format("{0} cancelled. Unfortunately {0} on {1:dddd} at {1:HH:mm} has been cancelled, apologies for any inconvenience this may cause.", _session.Name, _session.Start);
            }

            var buttonCancel = this.FindViewById<Button>(Resource.Id.button1);
            buttonCancel.Click += (object sender, EventArgs e) => 
            { 
            DoCancel(); 
            };
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // A touch that no child view handles closes the soft keyboard opened for the message
            // box.
            this.HideKeyboard();
            return base.OnTouchEvent(e);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            // This expects non-null extras. A missing KEY_CANCELALL reads as false, which means a
            // single-session cancel.
            _session = extras.GetDataObject<Session>(KEY_SESSION);
            _cancelAll = extras.GetBoolean(KEY_CANCELALL);
        }

        private void DoCancel()
        {
            this.ShowLoading("Cancelling class");
            var message = _txtMessage.Text.Trim();

            // The continuation runs on the UI thread, which the loading, alert and Finish calls
            // need. A failed task goes to HandleException, and a false result means the service
            // declined, which shows a retry alert and leaves the screen open.
            this.DortebexApplication.Manager.Sessions.CancelSession(_session.Id, _cancelAll, message).ContinueWith((r) => {
                this.HideLoading();

                if (r.Exception == null)
                {
                    if (r.Result)
                    {
                        this.SetResult(Result.Ok);
                        this.Finish();
                    }
                    else ShowAlert("Error", "Sorry, it was not possible to cancel this class. Please try again.");
                }
                else HandleException(r.Exception, true);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
