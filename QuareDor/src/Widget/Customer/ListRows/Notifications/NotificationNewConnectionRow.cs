/*
 * Shows a notice that a company can now be booked. The constructor inflates the connection layout.
 * SetContent lets the base fill the sent date, loads the company logo and writes a fixed title
 * sentence. Unlike the message row, no loading image is set and no message body is shown.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets;

namespace QuareDor.Widget.Customer.ListRows.Notifications
{
    public class NotificationNewConnectionRow : _BaseNotificationRow, DalraNix.Widgets.ListRows.IListRow
    {
        public NotificationNewConnectionRow(Context context) : base(context) { Init(); }

        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_notification_new_connection_listrow, this);
        }

        public override void SetContent(object content)
        {
            base.SetContent(content);
            Notification noti = content as Notification;

            var asyncImg = FindViewById<AsyncImageView>(Resource.Id.notification_icon);
            asyncImg.LoadImageFromURL(noti.Company.LogoUrl);

            // notification title
            TextView txtView = FindViewById<TextView>(Resource.Id.notification_title);
            // For a company named "Harbour Gym" the title reads "You can now book classes with
            // Harbour Gym".
            txtView.SetText($"You can now book classes with {noti.Company.Name}", TextView.BufferType.Normal);
        }
    }
}
