// Stand-in for AndroidX.Core on the phone stand-in: colour lookup and notifications posted to the phone.
using Android.App;
using Android.Content;
using AndroidStandIn;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor (Context context, int id) => context.Resources.GetColor (id);
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public const int DefaultSound = 1;
        public const int DefaultVibrate = 2;
        public const int VisibilityPublic = 1;

        /// <summary>
        /// A built notification. Android's type is Android.App.Notification; it is kept here, nested, because app
        /// files import Android.App together with their own Notification model and name that one unqualified.
        /// </summary>
        public sealed class Notification : Java.Lang.Object
        {
            internal string ChannelId, Title, Text;
            internal bool AutoCancel;
            internal PendingIntent ContentIntent;
        }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _n = new Notification ();

            public Builder (Context context, string channelId) { _n.ChannelId = channelId; }

            public Builder SetContentTitle (string title) { _n.Title = title; return this; }
            public Builder SetContentText (string text) { _n.Text = text; return this; }
            public Builder SetSmallIcon (int icon) => this;
            public Builder SetAutoCancel (bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
            public Builder SetShowWhen (bool show) => this;
            public Builder SetContentIntent (PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetNumber (int number) => this;
            public Builder SetDefaults (int defaults) => this;
            public Builder SetVisibility (int visibility) => this;
            public Notification Build () => _n;
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat () { }
        public static NotificationManagerCompat From (Context context) => new NotificationManagerCompat ();
        /// <summary>Posts it; a notification with the same id replaces the earlier one.</summary>
        public void Notify (int id, NotificationCompat.Notification notification) => Device.Current.PostNotification (id, notification);
    }
}
