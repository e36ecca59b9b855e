/*
 * Confirms a booking passed in the extras as a serialized Booking. A WaitingList status gives a
 * waiting-list message; any other status gives a booked message. The session's details show below
 * it. Done stores the same message in the static ClassBookingsController.NOTIFICATION_MESSAGE and
 * relaunches CustomerHostController.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using QuareDor.Controllers.Customer.Classes;
using QuareDor.Widget.Customer.Widgets;

namespace QuareDor.Controllers.Customer.Payments
{
    /// <summary>
    /// Confirms a place on a class or on its waiting list; Done returns to the member's bookings
    /// with the same message.
    /// </summary>
    [Activity(Label = "Booking Confirmed", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PaymentConfirmationController : _BaseCustomerController
    {
        /// <summary>
        /// PaymentGatewayController writes the booking under this key with PutDataObject after a
        /// successful payment.
        /// </summary>
        public const string BOOKING_KEY = "QuareDor.Controllers.Customer.Payments.PaymentConfirmationController.Booking";

        Booking _booking;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.customer_payment_confirmation);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);
            _booking = extras.GetDataObject<Booking>(BOOKING_KEY);
        }

        protected override void SetUI()
        {
            base.SetUI();

            // Only WaitingList gets the waiting text. Confirmed, which the payment screen sets,
            // and every other status read as booked.
            var message = _booking.Status == BookingTypes.WaitingList
                ? $"You are on the waiting list for {_booking.Session.Name}. We will let you know if a place comes up."
                : $"You are booked on {_booking.Session.Name}.";
            FindTextView(Resource.Id.confirmation_message).Text = message;
            FindViewById<SessionDetailsView>(Resource.Id.confirmation_details).SetSession(_booking.Session);

            FindButton(Resource.Id.confirmation_done).Click += (sender, e) =>
            {
                // A static field is used so the text outlives this activity and can still be read
                // after CustomerHostController is launched.
                ClassBookingsController.NOTIFICATION_MESSAGE = message;
                LaunchActivity(typeof(CustomerHostController), ActivityFlags.NewTask, ActivityFlags.ClearTask);
            };
        }
    }
}
