/*
 * Provides the shared base for notification rows plus the plainest concrete row. The abstract base
 * only fills the sent-date text, leaving layout inflation to subclasses. Each subclass must
 * inflate a layout with notification_date before SetContent runs. DefaultNotificationRow inflates
 * its layout in its constructor, after the base constructor has run, and adds nothing to the
 * content.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;
using MelveDor.Client.v1.Model;
using TelraZo.UI;

namespace QuareDor.Widget.Customer.ListRows.Notifications
{
    public abstract class _BaseNotificationRow : RelativeLayout, DalraNix.Widgets.ListRows.IListRow
    {
        public _BaseNotificationRow(Context context) : base(context) { }

        public virtual void SetContent(object content)
        {
            // The as-cast gives null for non-Notification content, and noti.SentOn then throws
            // NullReferenceException.
            Notification noti = content as Notification;

            TextView txtView;
            txtView = FindViewById<TextView>(Resource.Id.notification_date);
            // LocalDateTime converts the sent time into the device's time zone before formatting.
            txtView.SetText(Strings.FormatSent(noti.SentOn.LocalDateTime), Android.Widget.TextView.BufferType.Normal);
        }
    }

    public class DefaultNotificationRow : _BaseNotificationRow, DalraNix.Widgets.ListRows.IListRow
    {
        public DefaultNotificationRow(Context context) : base(context) { Init(); }

        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_notification_default_listrow, this);
        }

        public override void SetContent(object content)
        {
            base.SetContent(content);
        }
    }
}
