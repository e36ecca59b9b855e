/*
 * Shows a session's details in one panel. Any of the three constructors inflates the details
 * layout into this view. SetSession writes the start time, duration, name, price, date and
 * location/instructor text into the layout's fields. The price text is always written, but its
 * view is removed from the layout unless the price is above zero. All lookups assume the inflated
 * layout, so SetSession relies on a constructor having run.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace QuareDor.Widget.Customer.Widgets
{
    public class SessionDetailsView : RelativeLayout
    {
        public SessionDetailsView(Context context)
            : base(context)
        {
            Initialize();
        }

        public SessionDetailsView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public SessionDetailsView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            Inflate(Context, Resource.Layout.customer_sessiondetails, this);
        }

        public void SetSession(MelveDor.Client.v1.Model.Session session)
        {
            TextView txtView;

            txtView = FindViewById(Resource.Id.sessiondetails_time) as TextView;
            txtView.Text = TelraZo.UI.Strings.GetTimeString(session.Start);

            txtView = FindViewById(Resource.Id.sessiondetails_duration) as TextView;
            txtView.Text = TelraZo.UI.Strings.GetDurationString(session.Duration, "h", "m");

            txtView = FindViewById(Resource.Id.sessiondetails_details) as TextView;
            txtView.Text = session.Name;

            txtView = FindViewById(Resource.Id.sessiondetails_price) as TextView;
            // Written even for a zero price, so the text is already in place; only the visibility
            // decides whether it shows.
            txtView.Text = TelraZo.UI.Strings.GetPriceString(session.Price, session.PriceCurrency);
            // if session price is zero, set visibility hidden
            txtView.Visibility = session.Price > 0 ? ViewStates.Visible : ViewStates.Gone;

            txtView = FindViewById(Resource.Id.sessiondetails_date) as TextView;
            // Passes true, where the list rows pass false for the same date helper.
            txtView.Text = TelraZo.UI.Strings.GetDateString(session.Start, true);

            txtView = FindViewById(Resource.Id.sessiondetails_location) as TextView;
            txtView.Text = TelraZo.UI.Strings.GetLocationAndInstructor(session);
        }
    }
}
