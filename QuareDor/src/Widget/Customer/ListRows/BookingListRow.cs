/*
 * Renders one booking as a list row. The constructor inflates the row layout into this view.
 * SetContent then fills the session's name, start time, duration, company and location/instructor
 * text, and calls SetBookedStatus to reveal at most one status section. A cancelled session wins
 * over any booking status; otherwise Attending or Queued picks the section. Any other status
 * reveals nothing. Sections are only ever made visible here, never hidden again.
 */
using DalraNix.Widgets.ListRows;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;

namespace QuareDor.Widget.Customer.ListRows
{
    public class BookingListRow : RelativeLayout, IListRow
    {
        public BookingListRow(Context context) : base(context) { Init(); }

        /// <summary>
        /// The two-argument Inflate with a non-null root attaches the layout's views as children of
        /// this row, which the FindViewById calls in SetContent depend on.
        /// </summary>
        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_booking_listrow, this);
        }

        public void SetContent(object content)
        {
            // A direct cast, so content that is not a Booking throws InvalidCastException. Null
            // passes the cast but fails at booking.Session.
            MelveDor.Client.v1.Model.Booking booking = (MelveDor.Client.v1.Model.Booking)content;

            TextView txtView;
            // class name
            txtView = FindViewById<TextView>(Resource.Id.class_name);
            txtView.Text = booking.Session.Name;

            // session time
            txtView = FindViewById<TextView>(Resource.Id.class_time);
            txtView.Text = TelraZo.UI.Strings.GetTimeString(booking.Session.Start);

            // session duration
            txtView = FindViewById<TextView>(Resource.Id.class_duration);
            txtView.Text = TelraZo.UI.Strings.GetDurationString(booking.Session.Duration, "h", "m");

            // fitness centre name
            txtView = FindViewById<TextView>(Resource.Id.class_club);
            txtView.Text = booking.Session.CompanyName;

            // session location
            txtView = FindViewById<TextView>(Resource.Id.class_instructor);
            txtView.Text = TelraZo.UI.Strings.GetLocationAndInstructor(booking.Session);

            // Runs after the text fields so status colors apply to views that are already filled.
            SetBookedStatus(booking);
        }

        void SetBookedStatus(MelveDor.Client.v1.Model.Booking booking)
        {
            var layout = default(LinearLayout);
            var imgView = default(ImageView);
            var txtView = default(TextView);

            var color = default(Android.Graphics.Color);

            // check for cancelled 
            if (booking.Session.IsCancelled)
            {
                layout = FindViewById<LinearLayout>(Resource.Id.class_cancelled_section);
                color = Resources.GetColor(Resource.Color.pale_red);

                imgView = FindViewById<ImageView>(Resource.Id.class_cancelled_icon);
                imgView.SetColorFilter(color);

                txtView = FindViewById<TextView>(Resource.Id.class_cancelled_text);
                txtView.SetTextColor(color);
            }
            else
            {
                // For Attending only the icon is tinted; unlike the cancelled and queued branches,
                // no text view is recolored.
                if (booking.Status == MelveDor.Api.Constants.BookingTypes.Attending)
                {
                    layout = FindViewById<LinearLayout>(Resource.Id.class_booked_section);
                    color = Resources.GetColor(Resource.Color.faded_green);

                    imgView = FindViewById<ImageView>(Resource.Id.class_booked_icon);
                    imgView.SetColorFilter(color);
                }
                else if (booking.Status == MelveDor.Api.Constants.BookingTypes.Queued)
                {
                    layout = FindViewById<LinearLayout>(Resource.Id.class_queued_section);
                    color = Resources.GetColor(Resource.Color.sky_blue);

                    imgView = FindViewById<ImageView>(Resource.Id.class_queued_icon);
                    imgView.SetColorFilter(color);

                    txtView = FindViewById<TextView>(Resource.Id.class_queued_text);
                    txtView.SetTextColor(color);
                }
            }

            // layout stays null when the session is not cancelled and the status is neither
            // Attending nor Queued, so no section changes.
            if (layout != null)
                layout.Visibility = ViewStates.Visible;
        }
    }
}
