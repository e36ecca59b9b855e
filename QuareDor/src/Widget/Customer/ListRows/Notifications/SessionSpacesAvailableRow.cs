/*
 * List row for a notification that a session has spaces available. It uses the same inflated
 * layout as the other notification rows, but builds the message text itself from the session name
 * and start time instead of using the notification's Message.
 */
using Android.Content;
using DalraNix.Widgets.ListRows;
using MelveDor.Client.v1.Model;
using Android.Views;
using DalraNix.Widgets;
using Android.Widget;

namespace QuareDor.Widget.Customer.ListRows.Notifications
{
    public class SessionSpacesAvailableRow : _BaseNotificationRow, IListRow
    {
        public SessionSpacesAvailableRow(Context context) : base(context)
        {
			// Inflation happens at construction so the views exist by the time SetContent looks
			// them up.
			Init();
		}

        internal void Init()
        {
			LayoutInflater.From(Context).Inflate(Resource.Layout.Customer_ListRows_Notification, this);
		}

        public override void SetContent(object content)
        {
            base.SetContent(content);
            
            // Content that is not a Notification gives null here, and the accesses below then
            // fail.
            var notification = content as Notification;

            var ivLogo = FindViewById<AsyncImageView>(Resource.Id.ivLogo);
            ivLogo.LoadImageFromURL(notification.Company.LogoUrl);

            var tvText = FindViewById<TextView>(Resource.Id.tvSessionName);
            tvText.SetText(notification.SessionName, TextView.BufferType.Normal);

            tvText = FindViewById<TextView>(Resource.Id.tvMessage);
            // The date is written as the full weekday name, the day with no leading zero and the
            // full month name, using the current culture, and the session name appears in both
            // text views.
            tvText.SetText($"{notification.SessionName} on {notification.SessionStart:dddd d MMMM} has spaces available", TextView.BufferType.Normal);
        }
    }
}
