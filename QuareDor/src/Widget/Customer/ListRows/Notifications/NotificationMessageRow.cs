/*
 * Shows a company message notification. The constructor inflates the message layout. SetContent
 * first lets the base fill the sent date. It then starts loading the company logo, with the
 * default brand icon as the loading image, and writes the company name as title and the message as
 * body.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets;

namespace QuareDor.Widget.Customer.ListRows.Notifications
{
    public class NotificationMessageRow : _BaseNotificationRow, DalraNix.Widgets.ListRows.IListRow
    {
        public NotificationMessageRow(Context context) : base(context) { Init(); }

        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_notification_new_message_listrow, this);
        }

        public override void SetContent(object content)
        {
            base.SetContent(content);
            // Not checked for null here, because the base call has already dereferenced the same
            // cast result.
            Notification noti = content as Notification;

            var asyncImg = FindViewById<AsyncImageView>(Resource.Id.notification_icon);
            asyncImg.SetLoadingImageResource(Resource.Drawable.brand_icon_default);
            // The logo load is started here; the text fields below are filled without waiting for
            // it.
            asyncImg.LoadImageFromURL(noti.Company.LogoUrl);

            // notification title
            TextView txtView = FindViewById<TextView>(Resource.Id.notification_title);
            txtView.SetText(noti.Company.Name, TextView.BufferType.Normal);

            // notification message
            txtView = FindViewById<TextView>(Resource.Id.notification_message);
            txtView.SetText(noti.Message, TextView.BufferType.Normal);
        }
    }
}
