/*
 * Fills a notification row with when the message was sent and its text. The constructor inflates
 * the row layout through Init, so the date and message views exist by the time SetContent looks
 * them up.
 */
using DalraNix.Widgets.ListRows;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.App;
using TelraZo.UI;

namespace QuareDor.Widget.Customer.ListRows
{
    /// <summary>
    /// Notification message row; content must be a Notification.
    /// </summary>
    public class MessageListRow : RelativeLayout, IListRow
    {
        public MessageListRow(Context context) : base(context) { Init(); }

        /// <summary>
        /// Inflates into this row itself, attaching the layout's views as its children.
        /// </summary>
        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_notification_message_listrow, this);
        }

        public void SetContent(object content)
        {
            // A null content passes the cast but then fails at SentOn with a null reference.
            MelveDor.Client.v1.Model.Notification noti = (MelveDor.Client.v1.Model.Notification)content;

            TextView txtView;
            txtView = FindViewById<TextView>(Resource.Id.message_date);
            // Formats local time as day name, date and time, e.g. "Monday, <date> at <time>".
            txtView.Text = noti.SentOn.LocalDateTime.ToString("dddd")
                + ", " + Strings.GetDateString(noti.SentOn.LocalDateTime, false)
                + " at " + Strings.GetTimeString(noti.SentOn.LocalDateTime);

            txtView = FindViewById<TextView>(Resource.Id.message_text);
            txtView.SetText(noti.Message, TextView.BufferType.Normal);
        }
    }
}
