/*
 * List row for a session-updated notification. The constructor inflates the shared notification
 * layout into the row itself. SetContent then fills in the company logo, the session name and the
 * notification's own message text.
 */
using DalraNix.Widgets.ListRows;
using Android.Content;
using Android.Views;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using DalraNix.Widgets;
using Android.Widget;

namespace QuareDor.Widget.Customer.ListRows.Notifications
{
    public class NotificationSessionUpdatedRow : _BaseNotificationRow, IListRow
    {
        public NotificationSessionUpdatedRow(Context context) : base(context)
        {
            // The layout has to be inflated before SetContent runs, because the FindViewById calls
            // there look up views inside it.
            Init();
        }

        internal void Init()
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.Customer_ListRows_Notification, this);
        }

        public override void SetContent(object content)
        {
            // The base class handles its part of the content before the fields below are filled.
            base.SetContent(content);

            // The content must be a Notification that has a Company; otherwise the member accesses
            // below fail.
            var notification = content as Notification;
            var ivLogo = FindViewById<AsyncImageView>(Resource.Id.ivLogo);
            ivLogo.LoadImageFromURL(notification.Company.LogoUrl);

            var tvText = FindViewById<TextView>(Resource.Id.tvSessionName);
            tvText.SetText(notification.SessionName, TextView.BufferType.Normal);

            // The message is shown exactly as it arrives in the notification.
            tvText = FindViewById<TextView>(Resource.Id.tvMessage);
            tvText.SetText(notification.Message);
        }
    }
}
