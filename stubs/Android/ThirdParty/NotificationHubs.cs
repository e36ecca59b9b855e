// Stand-in for WindowsAzure.Messaging.NotificationHubs on the phone stand-in: the hub keeps the app's listener, and the console delivers pushes.
using System;
using System.IO;
using Android.App;
using Android.Content;
using AndroidStandIn;

namespace WindowsAzure.Messaging.NotificationHubs
{
    public interface INotificationMessage
    {
        string Title { get; }
        string Body { get; }
    }

    public interface INotificationListener
    {
        void OnPushNotificationReceived (Context context, INotificationMessage message);
    }

    internal sealed class NotificationMessage : Java.Lang.Object, INotificationMessage
    {
        public NotificationMessage (string title, string body) { Title = title; Body = body; }
        public string Title { get; }
        public string Body { get; }
    }

    public static class NotificationHub
    {
        public static void SetListener (INotificationListener listener) => Device.Current.PushListener = listener;

        /// <summary>Registers the phone: from here on it has an installation id and a push channel, kept in its storage.</summary>
        public static void Start (Application application, string hubName, string connectionString)
        {
            InstallationId = Stored ("installation-id");
            PushChannel = Stored ("push-channel");
        }

        public static string InstallationId { get; private set; }
        public static string PushChannel { get; private set; }

        static string Stored (string name)
        {
            var path = Path.Combine (Device.Current.StorageDir, ".notificationhub-" + name);
            if (!File.Exists (path)) File.WriteAllText (path, Guid.NewGuid ().ToString ());
            return File.ReadAllText (path);
        }
    }
}
