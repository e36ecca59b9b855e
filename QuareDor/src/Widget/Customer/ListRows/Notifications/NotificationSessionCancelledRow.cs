/*
 * Shows a cancelled-session notification as a list row, with the company logo, the session name as
 * title and the session's start day as subtitle. The constructor inflates the layout through Init,
 * and SetContent hands the content to the base class first, then fills the icon, title and
 * subtitle views from that layout.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;
using MelveDor.Client.v1.Model;
using TelraZo.UI;
using DalraNix.Widgets;

namespace QuareDor.Widget.Customer.ListRows.Notifications
{
    /// <summary>
    /// Cancelled-session notification showing the session name and its start day.
    /// </summary>
    public class NotificationSessionCancelledRow : _BaseNotificationRow, DalraNix.Widgets.ListRows.IListRow
    {
        public NotificationSessionCancelledRow(Context context) : base(context) { Init(); }

        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_notification_session_cancelled_listrow, this);
        }

        public override void SetContent(object content)
        {
            base.SetContent(content);
            // With as, content that is not a Notification becomes null and the next member access
            // throws.
            Notification noti = content as Notification;

            var asyncImg = FindViewById<AsyncImageView>(Resource.Id.notification_icon);
            // Company must be set, since its LogoUrl is read without a check.
            asyncImg.LoadImageFromURL(noti.Company.LogoUrl);

            // notification title
            TextView txtView = FindViewById<TextView>(Resource.Id.notification_title);
            txtView.SetText(noti.SessionName, TextView.BufferType.Normal);

            // SessionStart is nullable; Value throws if the notification carries no start.
            string startDay = noti.SessionStart.Value.ToString("dddd")
                 + ", " + Strings.GetDateString(noti.SessionStart.Value, false);

            // notification subtitle
            txtView = FindViewById<TextView>(Resource.Id.notification_subtitle);
            txtView.SetText(startDay, TextView.BufferType.Normal);
        }
    }
}
