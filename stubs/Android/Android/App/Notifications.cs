// Stand-in for Android.App notifications on the phone stand-in: channels, the notification manager and pending intents.
using System;
using Android.Content;
using AndroidStandIn;

namespace Android.App
{
    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel (string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void CreateNotificationChannel (NotificationChannel channel) => Device.Current.Channels [channel.Id] = channel;
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        readonly Intent _intent;
        readonly PendingIntentFlags _flags;
        bool _sent;

        PendingIntent (Intent intent, PendingIntentFlags flags) { _intent = intent; _flags = flags; }

        /// <summary>
        /// Context and requestCode are ignored and each call makes a new PendingIntent, so NoCreate
        /// never gives null; Android reuses a matching one.
        /// </summary>
        public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent (intent, flags);

        /// <summary>Starts the kept intent as a new task; a one-shot intent works once.</summary>
        public void Send ()
        {
            if (_sent && _flags.HasFlag (PendingIntentFlags.OneShot))
                throw new InvalidOperationException ("PendingIntent was canceled (one shot, already sent)");
            _sent = true;
            _intent.AddFlags (ActivityFlags.NewTask);
            Device.Current.Launch (_intent, null, null, -1);
        }
    }
}
