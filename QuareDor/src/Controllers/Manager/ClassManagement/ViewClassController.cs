/*
 * Shows the summary of one class session and a set of action buttons that each open another screen
 * with the current session packed into a bundle. PopulateFromExtras fills _session and _company,
 * SetUI draws the summary and wires the buttons, and OnActivityResult takes the results back,
 * replaces _session and redraws the summary. Some results are also passed on to this screen's own
 * caller: the cancelled session's Id, which closes this screen, and the edited session, which
 * leaves it open. The notification bar is shared by ShowBookingMessage, which fills it, and
 * OnPause, which clears it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using TelraZo.UI;
using DalraNix.Extensions;
using DalraNix.Widgets;
using QuareDor.Controllers.Customer.Classes;
using QuareDor.Widget.Manager.Dialogs;

namespace QuareDor.Controllers.Manager.ClassManagement
{
    /// <summary>
    /// Hub screen for one class session. It launches the attendee, notice, edit, online-details and
    /// cancel screens and refreshes its summary from their results.
    /// </summary>
    [Activity(Label = "Class Details",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ViewClassController : _BaseManagerController
    {
        /// <summary>
        /// Used twice: as the key for the incoming session and as the key for the edited session
        /// returned to the caller, so both ends read the same key.
        /// </summary>
        public const string KEY_SESSION = "DortebexManagerAndroid.Controllers.ClassManagement.ViewClassController.KeySession";
        /// <summary>
        /// The company is only read here and passed on to the edit screen; nothing else on this
        /// screen uses it.
        /// </summary>
        public const string KEY_COMPANY = "DortebexManagerAndroid.Controllers.ClassManagement.ViewClassController.KeyCompany";

        /// <summary>
        /// Replaced by the session carried in each Ok result, so it always holds the latest copy
        /// returned by a child screen.
        /// </summary>
        Session _session;
        Company _company;

        /// <summary>
        /// Assigned only at the end of SetUI, so ShowBookingMessage and OnPause depend on SetUI
        /// having run first.
        /// </summary>
        NotificationBar _notificationBar;

        /// <summary>
        /// Request codes used to tell apart results in OnActivityResult; each must stay unique.
        /// </summary>
        public const int REQUESTCODE_ADD_ATTENDEE = 1;
        public const int REQUESTCODE_CANCEL = 2;
        public const int REQUESTCODE_EDIT_CLASS = 3;
        public const int REQUESTCODE_REMOVE_ATTENDEE = 4;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.main_manager_view_class);
        }

        /// <summary>
        /// If there are no extras, both fields stay null: SetClassSummary then draws nothing and
        /// the button handlers that check _session do nothing.
        /// </summary>
        protected override void PopulateFromExtras(Bundle extras)
        {
            if (extras != null)
            {
                _session = extras.GetDataObject<Session>(KEY_SESSION);
                _company = extras.GetDataObject<Company>(KEY_COMPANY);
            }
        }

        protected override void SetUI()
        {
            base.SetUI();

            // The summary is drawn once from the incoming session and is later redrawn by
            // OnActivityResult.
            SetClassSummary(_session);

            var aClassAttendees = this.FindViewById<DalraNix.Widgets.ActionButton>(Resource.Id.view_existing);
            aClassAttendees.SetText("Class attendees");
            aClassAttendees.SetImage(Resource.Mipmap.icon_person);
            aClassAttendees.Click += delegate
            {
                if (_session != null)
                {
                    var bundle = new Bundle();
                    bundle.PutDataObject(ViewAtendeesController.KEY_SESSION, _session);
                    // The attendee screen returns a "Booking" extra after each removal, which the
                    // REQUESTCODE_REMOVE_ATTENDEE case reads.
                    LaunchActivityForResult(typeof(ViewAtendeesController), bundle, ViewClassController.REQUESTCODE_REMOVE_ATTENDEE);
                }
            };

            var aAddAttendee = this.FindViewById<DalraNix.Widgets.ActionButton>(Resource.Id.add_attendee);
            aAddAttendee.SetText("Add attendee");
            aAddAttendee.SetImage(Resource.Mipmap.icon_person_add);
            aAddAttendee.Click += delegate
            {
                if (_session != null)
                {
                    var bundle = new Bundle();
                    // Extra keys given as literals must match the constants read by the launched
                    // screens.
                    bundle.PutDataObject("DortebexManagerAndroid.Controllers.ClassManagement.AddAttendeeController.KeySession", _session);
                    LaunchActivityForResult(typeof(AddAttendeeController), bundle, REQUESTCODE_ADD_ATTENDEE);
                }
            };

            var aSendNotices = this.FindViewById<DalraNix.Widgets.ActionButton>(Resource.Id.send_notices);
            aSendNotices.SetText("Class notices");
            aSendNotices.SetImage(Resource.Mipmap.icon_notice);
            aSendNotices.Click += delegate
            {
                if (_session != null)
                {
                    var bundle = new Bundle();
                    bundle.PutDataObject(ClassNoticeController.KEY_SESSION, _session);
                    // Started without a request code, so nothing on this screen is refreshed when
                    // the notices screen closes.
                    LaunchActivity(typeof(ClassNoticeController), bundle);
                }
            };

            var aEditDetails = this.FindViewById<DalraNix.Widgets.ActionButton>(Resource.Id.edit_details);
            aEditDetails.SetText("Edit class details");
            aEditDetails.SetImage(Resource.Mipmap.icon_settings);
            aEditDetails.Click += delegate
            {
                if (_session != null)
                {
                    var bundle = new Bundle();
                    bundle.PutDataObject("DortebexManagerAndroid.Controllers.ClassManagement.EditClassController.KeySession", _session);
                    bundle.PutDataObject("DortebexManagerAndroid.Controllers.ClassManagement.EditClassController.Company", _company);
                    LaunchActivityForResult(typeof(EditClassController), bundle, REQUESTCODE_EDIT_CLASS);
                }
            };

            // Runs here and again after an edit, because the location type decides whether the
            // online button is shown.
            SetupViewOnlineDetails();

            var aCancelClass = this.FindViewById<DalraNix.Widgets.ActionButton>(Resource.Id.cancel);
            aCancelClass.SetText("Cancel class");
            aCancelClass.SetImage(Resource.Mipmap.icon_trash);
            aCancelClass.Click += delegate
            {
                if (_session != null)
                {
                    var bundle = new Bundle();
                    bundle.PutDataObject("DortebexManagerAndroid.Controllers.ClassManagement.CancelClassController.KeySession", _session);
                    // An Ok result from the cancel options screen closes this screen, as handled
                    // in the REQUESTCODE_CANCEL case.
                    LaunchActivityForResult(typeof(CancelClassOptionsController), bundle, REQUESTCODE_CANCEL);
                }
            };

            _notificationBar = FindNotificationBar(Resource.Id.notification_bar);
        }
        #region -- UI Setup --

        /// <summary>
        /// Does nothing for a null session; otherwise fills the name, location, date and
        /// availability text views inside the class_summary layout.
        /// </summary>
        public void SetClassSummary(Session s)
        {
            if (s != null)
            {
                var summary = FindViewById<LinearLayout>(Resource.Id.class_summary);
                var tv = summary.FindViewById<TextView>(Resource.Id.class_name);
                tv.Text = s.Name;

                tv = summary.FindViewById<TextView>(Resource.Id.class_location);
                tv.Text = s.LocationName;

                tv = summary.FindViewById<TextView>(Resource.Id.class_date_time);
                // The date uses the abbreviated day name, day number and full month name, followed
                // by the time and duration strings built by the Strings helpers.
                tv.Text = $"{s.Start:ddd d MMMM}, {Strings.GetTimeString(s.Start)} ({Strings.GetDurationString(s.Duration, "h", "m")})";

                tv = summary.FindViewById<TextView>(Resource.Id.class_availability);
                // For example, 8 attendees, 12 spaces and 2 reserves show as "8/12 spaces booked
                // (2 on waiting list)".
                tv.Text = $"{s.AttendeeCount}/{s.TotalSpacesAvailable} spaces booked ({s.ReserveCount} on waiting list)";
            }
        }
        #endregion

        #region -- Activity Results --

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Any result other than Ok is ignored for every request code, so backing out of a
            // child screen leaves the summary and _session unchanged.
            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    case REQUESTCODE_ADD_ATTENDEE:

                        if (data != null)
                        {
                            // The result key differs in prefix from the other keys; it must match
                            // what AddAttendeeController writes.
                            var booking = data.GetObjectExtra<Booking>("tarkeCustomerAndroid.Controllers.Manager.ClassManagement.AddAttendeeController.Booking");
                            // The booking's session replaces the held one, so the counts drawn
                            // next include the new attendee.
                            _session = booking.Session;
                            SetClassSummary(_session);
                            // Only Waiting and Confirmed count as success; any other status is
                            // shown as a booking error.
                            ShowBookingMessage(booking.Status, booking.Account);
                        }
                        break;

                    case REQUESTCODE_CANCEL:

                        // Once the class is cancelled, its Id is passed back to the caller and
                        // this screen closes.
                        var intent = new Intent(this, typeof(ViewClassController));
                        // Uses the Id of the session held at this point; the intent carries only
                        // this "SessionID" extra.
                        intent.PutExtra("SessionID", _session.Id);
                        SetResult(Result.Ok, intent);
                        Finish();
                        break;

                    case REQUESTCODE_EDIT_CLASS:
                        // Unlike the other cases, this reads data without a null check, so an Ok
                        // result must carry the edited session.
                        _session = data.Extras.GetDataObject<Session>("DortebexManagerAndroid.Controllers.ClassManagement.EditClassController.KeySession");
                        SetClassSummary(_session);
                        var bundle = new Bundle();
                        var resultIntent = new Intent();

                        // The session's location type may have changed, so the online button is
                        // shown or hidden again.
                        SetupViewOnlineDetails();
                        // Written under KEY_SESSION, the same key this screen reads in
                        // PopulateFromExtras.
                        bundle.PutDataObject(KEY_SESSION, _session);
                        resultIntent.PutExtras(bundle);
                        // Returns the edited session so the caller can refresh, while this screen
                        // stays open.
                        SetResult(Result.Ok, resultIntent);
                        break;

                    case REQUESTCODE_REMOVE_ATTENDEE:

                        if (data != null)
                        {
                            // Only the last removal's booking arrives here, because each removal
                            // replaces the previous result; its session carries the current
                            // counts.
                            var booking = data.GetObjectExtra<Booking>("Booking");
                            _session = booking.Session;
                            SetClassSummary(_session);
                        }

                        break;
                }
            }
        }

        #endregion

        #region -- Lifecycle Methods --

        protected override void OnPause()
        {
            base.OnPause();

            // The message is cleared on pause so a booking notice is not shown again on return.
            _notificationBar.SetMessage(string.Empty);
            _notificationBar.Hide();
        }

        #endregion

        #region -- Actions --

        /// <summary>
        /// The message stays in the bar until OnPause clears it; for example, a Waiting status
        /// shows the attendee's full name followed by "added to waiting list".
        /// </summary>
        void ShowBookingMessage(MelveDor.Api.Constants.BookingTypes status, MelveDor.Client.v1.Model.Account account)
        {
            string message;
            if (status == MelveDor.Api.Constants.BookingTypes.Waiting)
            {
                message = $"{account.FirstName} {account.LastName} added to waiting list";
            }
            else if (status == MelveDor.Api.Constants.BookingTypes.Confirmed)
            {
                message = $"{account.FirstName} {account.LastName} added";
            }
            else
            {
                message = $"Sorry, an error occurred while booking the session for {account.FirstName} {account.LastName}";
            }
            _notificationBar.SetMessage(message);
            _notificationBar.Show();
        }

        /// <summary>
        /// Called from SetUI and after an edit, each time reading the current session's location
        /// type.
        /// </summary>
        void SetupViewOnlineDetails()
        {
            var btnOnline = this.FindViewById<DalraNix.Widgets.ActionButton>(Resource.Id.btnOnline);

            // Any location type other than "offline", including null, shows the online button.
            // This reads _session without a null check.
            if (_session.LocationType != "offline")
            {
                btnOnline.SetText("View Online Session Details");
                btnOnline.SetImage(Resource.Mipmap.icon_computer);
                // Unsubscribing first keeps the handler attached only once when this runs again
                // after an edit.
                btnOnline.Click -= BtnOnline_Click;
                btnOnline.Click += BtnOnline_Click;
                btnOnline.Visibility = ViewStates.Visible;
            }
            else
            {
                btnOnline.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The session is passed under a literal key, which must match the key the virtual class
        /// details screen reads.
        /// </summary>
        void BtnOnline_Click(object sender, System.EventArgs e)
        {
            if (_session != null)
            {
                var bundle = new Bundle();
                bundle.PutDataObject("QuareDor.Controllers.Customer.Classes.ClassDetailsMoreInformationInformation.Session", _session);
                LaunchActivity(typeof(VirtualClassDetailsController), bundle);
            }
        }
        #endregion
    }
}
