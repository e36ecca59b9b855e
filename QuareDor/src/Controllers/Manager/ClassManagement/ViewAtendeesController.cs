/*
 * Lists the bookings of one session, sorted by attendee last name, and lets a manager email or
 * remove each attendee. The Session comes from the extras and feeds both the booked and waiting
 * count bar and the attendee request. The request's continuation runs on the UI thread to fill the
 * list or show the empty view. Removing an attendee asks for confirmation, cancels the booking on
 * the server, refreshes the count from the session returned with the cancelled booking, and sets
 * an OK result carrying that booking. Back and home both pass through NotifyResult before closing.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using TelraZo.Services;
using TelraZo.UI;
using DalraNix.Extensions;
using QuareDor.Widget.Manager.Adapters;
using System;
using System.Linq;

namespace QuareDor.Controllers.Manager.ClassManagement
{
    [Activity(Label = "Class Attendees",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ViewAtendeesController : _BaseManagerController
    {
        
        /// <summary>
        /// Extras key for the Session whose attendees are shown, read by PopulateFromExtras.
        /// </summary>
        public const string KEY_SESSION = "DortebexManagerAndroid.Controllers.ClassManagement.ViewAtendeesController.KeySession";
        /// <summary>
        /// Counts removals to report on exit; nothing in this class increases it, so NotifyResult
        /// only sets a result while it is above zero.
        /// </summary>
        int _removed = 0;
        private Session _session;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.main_manager_view_attendees);
        }

        protected override void SetUI()
        {
            // The count bar is filled from the session passed in, without waiting for the attendee
            // request to finish.
            LoadAttendees();
            DisplayAttendeeCount();
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            _session = extras.GetDataObject<Session>(KEY_SESSION);
        }

        public override void OnHomePressed()
        {
            NotifyResult();
            base.OnHomePressed();
        }

        public override void OnBackPressed()
        {
            NotifyResult();
            base.OnBackPressed();
        }

        void NotifyResult()
        {
            if (_removed > 0)
            {
                var intent = new Android.Content.Intent(this, typeof(ViewAtendeesController));
                intent.PutExtra("RemovedCount", _removed);
                SetResult(Result.Ok, intent);
            }
        }

        void DisplayAttendeeCount()
        {
            var tvCount = FindViewById<TextView>(Resource.Id.notification_bar);

            if (tvCount != null)
            {
                // With 12 attendees, 20 spaces and 3 reserves, this shows "12/20 places are booked
                // (3 on waiting list)".
                tvCount.Text = $"{_session.AttendeeCount}/{_session.TotalSpacesAvailable} places are booked ({_session.ReserveCount} on waiting list)";
            }
        }

        void LoadAttendees()
        {
            ShowLoading("Getting attendees..");
            // The continuation is scheduled on the synchronization context captured here, so the
            // view lookups and visibility changes run on the UI thread.
            DortebexApplication.Manager.Sessions.GetAttendees(_session.Id)
              .ContinueWith((t) =>
              {
                  HideLoading();

                  if (t.Exception == null && !t.IsCanceled)
                  {
                      var lvAttendees = FindListView(Resource.Id.listview);
                      var viewEmpty = FindViewById(Resource.Id.view_empty);
                      var tvCount = FindViewById<TextView>(Resource.Id.notification_bar);

                      // A null or empty result shows the empty view and hides both the list and
                      // the count bar.
                      if ((t.Result != null) && t.Result.Count > 0)
                      {
                          // Sorted by the account's last name; OrderBy keeps the server's order
                          // among equal names.
                          var sortedBookings = t.Result.OrderBy(x => x.Account.LastName).ToList();
                          var attAdpt = new AttendeeAdapter(this, sortedBookings.ToArray());
                          attAdpt.RemoveAttendee += AttAdpt_RemoveAttendee;
                          attAdpt.EmailAttendee += AttAdpt_EmailAttendee;

                          lvAttendees.Adapter = attAdpt;
                          lvAttendees.Visibility = ViewStates.Visible;
                          viewEmpty.Visibility = ViewStates.Gone;
                          tvCount.Visibility = ViewStates.Visible;

                          return;
                      }
                      else
                      {
                          lvAttendees.Visibility = ViewStates.Gone;
                          viewEmpty.Visibility = ViewStates.Visible;
                          tvCount.Visibility = ViewStates.Gone;
                      }
                  }
                  else
                  {
                      // A cancelled load has no exception of its own.
                      HandleException((Exception)t.Exception ?? new System.Threading.Tasks.TaskCanceledException(t));
                  }
              }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        void AttAdpt_EmailAttendee(object sender, AttendeeEventArgs e)
        {
            // Passes the account's email address, an empty string and a greeting built from the
            // first name.
            LaunchEmailActivity(e.Booking.Account.Email, string.Empty, $"Hi {e.Booking.Account.FirstName},");
        }

        void AttAdpt_RemoveAttendee(object sender, AttendeeEventArgs e)
        {
            // Only events raised by an AttendeeAdapter go on to the confirmation dialog; any other
            // sender is ignored.
            AttendeeAdapter adp = sender as AttendeeAdapter;

            if (adp != null)
            {
                string message = $"Are you sure you want to remove {e.Booking.Account.FirstName} from this class?";
                // The second callback, used when the user declines, does nothing, so the list and
                // the booking stay as they were.
                ShowAlert("Remove Attendee", message, async (AlertDialog dlg) =>
                {
                    // The row is taken out of the adapter as soon as the user confirms, before the
                    // cancel request is sent.
                    adp.RemoveMember(e.Index - 1);

                    try
                    {
                        ShowLoading();
                        // The await resumes on the UI context, so the count bar and the toast can
                        // be updated directly after it.
                        var booking = await DortebexApplication.Manager.Bookings.CancelBooking(e.Booking.Id);
                        HideLoading();
                        // The session attached to the cancelled booking carries the updated counts
                        // that DisplayAttendeeCount shows.
                        _session = booking.Session;
                        DisplayAttendeeCount();

                        var intent = new Android.Content.Intent(this, typeof(ViewClassController));
                        intent.PutObjectExtra("Booking", booking);
                        // The caller receives the cancelled booking under the "Booking" extra when
                        // this screen closes.
                        SetResult(Result.Ok, intent);

                        Toast.MakeText(this.ApplicationContext, $"{booking.Account.FirstName} removed from class", ToastLength.Short).Show();
                    }
                    catch (Exception ex)
                    {
                        // Loading is hidden on the failure path too before the exception is handed
                        // on.
                        HideLoading();
                        HandleException(ex);
                    }
                }, (AlertDialog dlg) => { });
            }
        }

    }
}
