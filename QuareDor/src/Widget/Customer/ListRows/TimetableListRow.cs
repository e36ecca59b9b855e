/*
 * Renders one timetable session as a list row, optionally marked with the user's booking. The
 * IListRow SetContent forwards with no booking. The two-argument overload fills the name, start
 * time, duration and location/instructor text, then calls SetBookedStatus. A cancelled session
 * takes precedence. Otherwise an Attending or Queued booking reveals its section, and a null
 * booking or any other status reveals none. Unlike the booking row, no company name is written.
 */
using DalraNix.Widgets.ListRows;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.App;

namespace QuareDor.Widget.Customer.ListRows
{
    public class TimetableListRow : RelativeLayout, IListRow
    {
        public TimetableListRow(Context context) : base(context) { Init(); }

        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_timetable_listrow, this);
        }

        public void SetContent(object content)
        {
            // With a null booking only the cancelled section can appear.
            SetContent(content, null);
        }

        public void SetContent(object content, MelveDor.Client.v1.Model.Booking booking)
        {
            // A direct cast, so content that is not a Session throws InvalidCastException.
            MelveDor.Client.v1.Model.Session session = (MelveDor.Client.v1.Model.Session)content;

            TextView txtView;
            // class name
            txtView = FindViewById<TextView>(Resource.Id.class_name);
            txtView.Text = session.Name;

            // session time
            txtView = FindViewById<TextView>(Resource.Id.class_time);
            txtView.Text = TelraZo.UI.Strings.GetTimeString(session.Start);

            // session duration
            txtView = FindViewById<TextView>(Resource.Id.class_duration);
            txtView.Text = TelraZo.UI.Strings.GetDurationString(session.Duration, "h", "m");

            // session location
            txtView = FindViewById<TextView>(Resource.Id.class_instructor);
            txtView.Text = TelraZo.UI.Strings.GetLocationAndInstructor(session);

            // Needs both arguments because cancellation lives on the session while the attendance
            // status lives on the booking.
            SetBookedStatus(session, booking);
        }

        void SetBookedStatus(MelveDor.Client.v1.Model.Session session, MelveDor.Client.v1.Model.Booking booking)
        {
            var layout = default(LinearLayout);
            var imgView = default(ImageView);
            var txtView = default(TextView);

            var color = default(Android.Graphics.Color);

            // check for cancelled 
            if (session.IsCancelled)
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
                // Guards the status reads: timetable rows built through the one-argument
                // SetContent have no booking.
                if (booking != null)
                {
                    if (booking.Status == MelveDor.Api.Constants.BookingTypes.Attending)
                    {
                        layout = FindViewById<LinearLayout>(Resource.Id.class_booked_section);
                        color = Resources.GetColor(Resource.Color.faded_green);

                        imgView = FindViewById<ImageView>(Resource.Id.class_booked_icon);
                        // For Attending only the icon is tinted; no text view is recolored.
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
            }

            // layout is null for a null booking or an unmatched status. Nothing is shown, and no
            // section is hidden.
            if (layout != null)
                layout.Visibility = ViewStates.Visible;
        }
    }
}
