/*
 * Shows one class session's details and lets the customer book it, join its reserve list or
 * cancel. LoadSession fetches the session, its messages and the customer's booking in parallel.
 * Populate then fills the views and picks one Render method from the booking status and the
 * remaining spaces, which reveals the matching action button. The buttons are wired once in SetUI
 * and call BookSession or CancelBooking, which rely on the _sessionID and _booking fields set
 * during loading. After a successful booking, the status the server returns decides whether a
 * confirmation screen or a payment screen opens.
 */
using Android.App;
using System;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using TelraZo.UI;
using MelveDor.Api.Constants;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using MelveDor.Client.v1.Model;
using TelraZo.Services;
using DalraNix.Extensions;
using DalraNix.Widgets;
using Notification = MelveDor.Client.v1.Model.Notification;

namespace QuareDor.Controllers.Customer.Classes
{
    [Activity(Label = "Class Details", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ClassDetailController : _BaseCustomerController
    {
        /// <summary>
        /// Extras key under which a caller passes the session id string; PopulateFromExtras reads
        /// it.
        /// </summary>
        public const string SESSION_ID_KEY = "ClassDetailController_SessionID";
        public const int REQUESTCODE_ADDCARD = 1;

        #region Properties

        private LinearLayout _layoutContainer;
        private NotificationBar _notificationBar;

        /// <summary>
        /// Session id from the launching extras. If it is null or whitespace, LoadSession fetches
        /// nothing, and BookSession would still send this same value.
        /// </summary>
        private string _sessionID;

        private Session _session;

        /// <summary>
        /// The customer's booking for this session, or null if there is none. CancelBooking reads
        /// its Id. Only RenderBooked and RenderReserved make the cancel button visible, and
        /// Populate reaches both only with a non-null booking.
        /// </summary>
        private Booking _booking;

        #endregion

        #region Constructor

        public ClassDetailController()
        {
            _session = null;
        }

        #endregion

        #region Lifecycle

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.customer_classes_detail);

            // LoadSession reads _layoutContainer and _sessionID, so SetUI and PopulateFromExtras
            // must already have set them. The returned task is not awaited; failures while
            // fetching are handled in LoadSession's own catch.
            this.LoadSession().ContinueWith(a => { });
        }

        /// <summary>
        /// Set the UI (optional), subscribe to events etc
        /// </summary>
        protected override void SetUI()
        {
            //Start setup
            this.SetTitle(string.Empty);

            //Get references
            _layoutContainer = this.FindLinearLayout(Resource.Id.ClassDetail_Layout_Container);
            _notificationBar = this.FindNotificationBar(Resource.Id.ClassDetail_Layout_Notification);

            //Setup our buttons (bookable will only be available if required)
            var bookButton = this.FindButton(Resource.Id.ClassDetail_Button_Book);
            bookButton.Click += async (object sender, EventArgs e) =>
            {
                await this.BookSession(false);
            };

            // Makes the same non-reserve booking call as the plain book button. Whether payment
            // follows depends on the status the server returns, which Success checks.
            var bookButtonWithPayment = this.FindButton(Resource.Id.ClassDetail_Button_BookWithPayment);
            bookButtonWithPayment.Click += async (object sender, EventArgs e) =>
            {
                await this.BookSession(false);
            };

            var awaitingButton = this.FindButton(Resource.Id.ClassDetail_Button_AwaitingReserveList);
            awaitingButton.Click += async (object sender, EventArgs e) =>
            {
                // Passing true only changes the loading text; the server request is the same one
                // the book buttons make.
                await this.BookSession(true);
            };

            var cancelButton = this.FindButton(Resource.Id.ClassDetail_Button_Cancel);
            cancelButton.Click += (object sender, EventArgs e) =>
            {
                // CancelBooking only asks for confirmation; the request is sent from the dialog's
                // Yes handler.
                this.CancelBooking();
            };
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            if (extras != null)
            {
                _sessionID = extras.GetString(ClassDetailController.SESSION_ID_KEY);
            }

            // The alert does not close the activity; LoadSession then skips fetching, so the
            // content container stays hidden.
            if (string.IsNullOrWhiteSpace(_sessionID))
            {
                this.ShowAlert("Error", "Class not found");
            }
        }

        #endregion

        #region Data

        private async Task LoadSession()
        {
            //Hide bits of the UI that are to be rendered later
            _layoutContainer.Visibility = Android.Views.ViewStates.Gone;
            // The container stays hidden until Populate finishes, so partly filled views are never
            // shown.
            if (!string.IsNullOrWhiteSpace(_sessionID))
            {
                this.ShowLoading();

                try
                {
                    // All three requests start at once and Task.WhenAll waits for every one of
                    // them. If any request fails, the await throws into the catch, so Populate
                    // runs only when all three succeeded.
                    var sessionTask = DortebexApp.Manager.Sessions.GetSessionAsync(_sessionID);
                    var messageTask = DortebexApp.Customer.Classes.GetMessages(_sessionID);
                    var bookingTask = DortebexApp.Customer.Classes.GetBooking(_sessionID);

                    await Task.WhenAll(
                        sessionTask,
                        messageTask,
                        bookingTask
                    );

                    // Reading Result cannot block here because WhenAll has already completed every
                    // task. These fields are kept for the button handlers that run later.
                    _session = sessionTask.Result;
                    _booking = bookingTask.Result;

                    this.HideLoading();

                    this.Populate(_session, messageTask.Result, _booking);
                }
                catch (Exception ex)
                {
                    this.HideLoading();
                    this.HandleException(ex);
                }
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Fills every detail view and then chooses the action area. Each call adds further Click
        /// handlers to the same views, and LoadSession calls it once per load.
        /// </summary>
        private void Populate(Session session, IList<Notification> messages, Booking booking)
        {
            this.SetTitle(session.Name);

            //Core Detail
            var sessionNameTextView = this.FindViewById<TextView>(Resource.Id.ClassDetail_TextView_Title);
            sessionNameTextView.Text = session.Name;

            var priceTextView = this.FindViewById<TextView>(Resource.Id.ClassDetail_TextView_Price);
            priceTextView.Text = Strings.GetPriceString(session.Price, session.PriceCurrency);
            // The price is hidden unless it is positive; a class with Price 0 shows no price line.
            priceTextView.Visibility = (session.Price > 0) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            var timeTextView = this.FindViewById<TextView>(Resource.Id.ClassDetail_TextView_ListingTime);
            timeTextView.Text = Strings.GetTimeString(session.Start.LocalDateTime);

            var durationTextView = this.FindViewById<TextView>(Resource.Id.ClassDetail_TextView_Duration);
            durationTextView.Text = Strings.GetDurationString(session.Duration);

            var dateTextView = this.FindViewById<TextView>(Resource.Id.ClassDetail_TextView_Date);
            dateTextView.Text = Strings.GetDateString(session.Start, includeDay: true);

            var locationInstructorTextView = this.FindViewById<TextView>(Resource.Id.ClassDetail_TextView_LocationInstructor);
            locationInstructorTextView.Text = Strings.GetLocationAndInstructor(session);

            //Message (if available)
            var messageContainer = this.FindRelativeLayout(Resource.Id.ClassDetail_Layout_Message);
            // Only the first message is previewed. Tapping the preview opens
            // ClassMessagesController with the session id to show the full list.
            var message = messages
                .FirstOrDefault();

            if (message != null)
            {
                var messageBodyTextView = this.FindViewById<TextView>(Resource.Id.ClassDetail_TextView_MessageText);
                messageBodyTextView.SetText(message.Message, TextView.BufferType.Normal);

                messageContainer.Click += (sender, e) =>
                {
                    var bundle = new Bundle();
                    bundle.PutString(ClassMessagesController.SESSION_ID_KEY, session.Id);

                    this.LaunchActivity(typeof(ClassMessagesController), bundle: bundle);
                };

                messageContainer.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                messageContainer.Visibility = Android.Views.ViewStates.Gone;
            }

            //Actionable Items
            var aboutCompanyButton = this.FindViewById<ActionButton>(Resource.Id.ClassDetail_Button_AboutSchool);
            aboutCompanyButton.SetContent($"About {session.CompanyName}");
            aboutCompanyButton.Click += (sender, e) =>
            {
                var bundle = new Bundle();
                bundle.PutLong(Companies.CompanyController.COMPANY_ID_KEY, session.CompanyId);

                this.LaunchActivity(typeof(Companies.CompanyController), bundle: bundle);
            };

            var aboutButton = this.FindViewById<ActionButton>(Resource.Id.ClassDetail_Button_About);
            aboutButton.SetContent("More about this class");
            aboutButton.Click += (sender, e) =>
            {
                var bundle = new Bundle();
                bundle.PutDataObject(ClassDetailsMoreInformationInformation.SESSION_KEY, _session);

                this.LaunchActivity(typeof(ClassDetailsMoreInformationInformation), bundle);
            };

            //Hide description if empty
            aboutButton.Visibility = string.IsNullOrWhiteSpace(_session.Description) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;

            //More Details
            var fitnessTextView = this.FindViewById<TextViewWithData>(Resource.Id.ClassDetail_TextView_FitnessLevel);
            fitnessTextView.SetContent("Fitness Level", session.FitnessLevel.ToString());

            var inductionTextView = this.FindViewById<TextViewWithData>(Resource.Id.ClassDetail_TextView_Induction);
            inductionTextView.SetContent("Induction Required?", session.InductionRequired ? "Yes" : "No");

            //Location
            var locationButton = this.FindViewById<IconButton>(Resource.Id.ClassDetail_Button_Location);

            // Only the exact string "offline" opens the map with LocationName; any other value is
            // handled as a virtual class.
            if (session.LocationType == "offline")
            {
                locationButton.SetContent($"Find Location", Resource.Drawable.ic_next);

                locationButton.Click += (sender, e) =>
                {
                    this.LaunchMapActivity(session.LocationName);
                };
            }
            else
            {
                locationButton.SetContent($"{session.LocationName}", Resource.Drawable.ic_next);

                //Conditions
                var isBooked = booking != null && booking.Status == BookingTypes.Confirmed;

                if (isBooked)
                {
                    locationButton.Click += (sender, e) =>
                    {
                        var bundle = new Bundle();
                        bundle.PutDataObject(ClassDetailsMoreInformationInformation.SESSION_KEY, _session);

                        this.LaunchActivity(typeof(VirtualClassDetailsController), bundle);
                    };
                }
            }

            //Main actionable content chnages based on state
            if (session.IsCancelled)
            {
                // The branches are tested in order and only the first match renders, so
                // cancellation takes priority over any booking. For example, a confirmed booking
                // on a cancelled class shows only the cancelled notice and the alert with the
                // reason.
                this.RenderCancelled(session);
                this.ShowAlert("Class Cancelled", session.CancellationReason);
            }
            //Booked - can cancel
            else if (booking != null && booking.Status == BookingTypes.Confirmed)
            {
                this.RenderBooked(session);
            }
            //Reserved
            else if (booking != null && booking.Status == BookingTypes.WaitingList && session.TotalSpacesAvailable == session.AttendeeCount)
            {
                // The remove-from-waiting-list option appears only when the class is exactly full.
                // With 18 attendees of 20 spaces, a waiting-list booking falls through to the
                // space-available branch and shows a book button instead.
                this.RenderReserved(session);
            }
            //Booking awaiting payment
            else if (booking != null && booking.Status == BookingTypes.Ready)
            {
                // A Ready booking is waiting for payment, so a book button is shown again whatever
                // the number of spaces.
                this.RenderBookable(session);
            }
            //Space available
            else if (session.AttendeeCount < session.TotalSpacesAvailable)
            {
                // This covers the last five spaces. With 20 spaces, 15 to 19 attendees show the
                // banner (15 gives "only 5 spaces left"), while 14 or fewer show just the book
                // button.
                if ((session.AttendeeCount >= (session.TotalSpacesAvailable - 5)))
                {
                    this.RenderLimitedAvailability(session);
                }
                else
                {
                    this.RenderBookable(session);
                }
            }
            else //Reserve lists
            {
                // Reached when the attendee count is at or above the total spaces and no earlier
                // branch matched.
                this.RenderReserveList(session);
            }

            ////Make visible
            _layoutContainer.Visibility = Android.Views.ViewStates.Visible;
        }

        /// <summary>
        /// Differs from RenderReserved only in the button text; both reveal the same cancel button
        /// wired in SetUI.
        /// </summary>
        private void RenderBooked(Session session)
        {
            //Booked
            var cancelButton = this.FindButton(Resource.Id.ClassDetail_Button_Cancel);
            cancelButton.SetText($"Cancel my attendance", TextView.BufferType.Normal);
            cancelButton.PaintFlags = Android.Graphics.PaintFlags.UnderlineText;
            cancelButton.Visibility = Android.Views.ViewStates.Visible;
        }

        private void RenderReserved(Session session)
        {
            var cancelButton = this.FindButton(Resource.Id.ClassDetail_Button_Cancel);
            cancelButton.SetText($"Remove me from waiting list", TextView.BufferType.Normal);
            cancelButton.PaintFlags = Android.Graphics.PaintFlags.UnderlineText;
            cancelButton.Visibility = Android.Views.ViewStates.Visible;
        }

        private void RenderCancelled(Session session)
        {
            var cancelledTextView = this.FindTextView(Resource.Id.ClassDetail_TextView_IsCancelled);
            cancelledTextView.Visibility = Android.Views.ViewStates.Visible;
        }

        private void RenderBookable(Session session)
        {
            // The payment variant is chosen only when online payment is on and the price is
            // positive. Both buttons run the same BookSession(false).
            var bookButton = (session.OnlinePayment && session.Price > 0) ? this.FindButton(Resource.Id.ClassDetail_Button_BookWithPayment) : this.FindButton(Resource.Id.ClassDetail_Button_Book);
            bookButton.Visibility = Android.Views.ViewStates.Visible;
        }

        private void RenderLimitedAvailability(Session session)
        {
            _notificationBar.SetMessage(string.Format("Hurry only {0} spaces left!", session.TotalSpacesAvailable - session.AttendeeCount));
            _notificationBar.Show();

            var bookButton = (session.OnlinePayment && session.Price > 0) ? this.FindButton(Resource.Id.ClassDetail_Button_BookWithPayment) : this.FindButton(Resource.Id.ClassDetail_Button_Book);
            bookButton.Visibility = Android.Views.ViewStates.Visible;
        }

        private void RenderReserveList(Session session)
        {
            _notificationBar.SetMessage($"This class is currently full");
            _notificationBar.Show();

            var reserveButton = this.FindButton(Resource.Id.ClassDetail_Button_AwaitingReserveList);
            reserveButton.Visibility = Android.Views.ViewStates.Visible;
        }

        #endregion

        #region Booking

        /// <summary>
        /// Books through the server using _sessionID; the booking's status decides what follows. On
        /// failure the loading indicator is hidden here; on success, Success hides it.
        /// </summary>
        private async Task BookSession(bool isJoiningReserve)
        {
            this.ShowLoading(message: isJoiningReserve ? "Joining the reserve list..." : "Booking your place...");

            try
            {
                var booking = await DortebexApp.Customer.Bookings.BookSession(_sessionID);
                await this.Success(booking, isJoiningReserve);
            }
            catch (Exception ex)
            {
                this.HideLoading();
                this.HandleException(ex);
            }
        }

        private async Task Success(Booking booking, bool isJoiningReserve)
        {
            //Success
            var bundle = new Bundle();

            // Confirmed and WaitingList both open the confirmation screen with the booking. Ready
            // first starts a payment and then opens the gateway with both the payment and the
            // booking. Any other status navigates nowhere and only clears the loading indicator.
            // If StartPaymentAsync throws, the exception reaches BookSession's catch.
            switch (booking.Status)
            {
                case BookingTypes.Confirmed:

                    //Redirect to booking confirmation screen
                    bundle.PutDataObject(Payments.PaymentConfirmationController.BOOKING_KEY, booking);
                    this.LaunchActivity(typeof(Payments.PaymentConfirmationController), bundle: bundle);
                    break;

                case BookingTypes.WaitingList:

                    //Redirect to waiting list screen
                    bundle.PutDataObject(Payments.PaymentConfirmationController.BOOKING_KEY, booking);
                    this.LaunchActivity(typeof(Payments.PaymentConfirmationController), bundle: bundle);
                    break;

                case BookingTypes.Ready:

                    //Payment Required
                    //Redirect to P.i.n. screen
                    var payment = await DortebexApp.Customer.Accounts.StartPaymentAsync(booking);

                    bundle = new Bundle();
                    bundle.PutDataObject(Payments.PaymentGatewayController.PAYMENT_KEY, payment);
                    bundle.PutDataObject(Payments.PaymentGatewayController.BOOKING_KEY, booking);
                    this.LaunchActivity(typeof(Payments.PaymentGatewayController), bundle: bundle);
                    break;
            }

            this.HideLoading();
        }

        private void GoToBookings(string message)
        {
            //Go to the main menu - bookings page
            ClassBookingsController.NOTIFICATION_MESSAGE = message;
            // The message is handed over through a static field, so it must be set before the
            // launch. NewTask together with ClearTask empties the back stack, so Back cannot
            // return to this screen.
            this.LaunchActivity(typeof(CustomerHostController), flags: new ActivityFlags[] { ActivityFlags.NewTask, ActivityFlags.ClearTask });
        }

        #endregion

        #region Cancellation

        private void CancelBooking()
        {
            // The dialog variable is declared before the handlers so the No handler can capture
            // it. It is only assigned at Create, hence that handler's null check.
            AlertDialog dialog = null;
            AlertDialog.Builder alert = null;

            alert = new AlertDialog.Builder(this);
            alert.SetTitle("Are you sure you you can't make it anymore?");
            alert.SetMessage("");
            alert.SetPositiveButton("Yes", (object sender, DialogClickEventArgs args) =>
            {
                this.ShowLoading();

                //Query
                DortebexApp.Customer.Bookings.CancelBooking(_booking.Id)
                    .ContinueWith(task =>
                    {
                        // The continuation is scheduled on the current synchronization context, so
                        // hiding the loading indicator, the alerts and the navigation all run on
                        // the UI thread.
                        this.HideLoading();

                        if (task.Exception == null)
                        {
                            // A request that completes without a Cancelled status is reported as
                            // an error, and the user stays on this screen.
                            if (task.Result.Status == BookingTypes.Cancelled)
                            {
                                this.GoToBookings("Ok thanks for cancelling");
                            }
                            else
                            {
                                this.ShowAlert("Error", "We could not cancel your attendance at this moment in time, please try again later.", null);
                            }
                        }
                        else
                        {
                            // task.Exception is the AggregateException wrapping whatever made the
                            // request fail.
                            this.HandleException(task.Exception);
                        }

                    }, TaskScheduler.FromCurrentSynchronizationContext());
            });
            alert.SetNegativeButton("No", (object sender, DialogClickEventArgs args) =>
            {
                //nothing, close the dialog
                if (dialog != null)
                {
                    dialog.Dismiss();
                }
            });
            dialog = alert.Create();
            dialog.Show();
        }

        #endregion

    }
}
