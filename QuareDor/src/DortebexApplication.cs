/*
 * At process start, records the app version and builds one storage service and one push service.
 * These are shared by the customer and manager service groups and a service locator, alongside a
 * Stripe service. It then starts App Center, registers itself with the notification hub and
 * creates the notification channel. Each incoming push is posted as a single, replaceable local
 * notification, and tapping it opens a manager or customer screen. Callers reach the services
 * through the Manager, Customer, Stripe and Storage properties, which stay null until OnCreate has
 * run.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using TelraZo.Services;
using TelraZo.Services.Customer;
using TelraZo.Services.Manager;
using DalraNix;
using DalraNix.Extensions;
using DalraNix.Services;
using DalraNix.Widgets;
using QuareDor.Controllers.Customer.Notifications;
using QuareDor.Controllers.Manager.Notifications;
using WindowsAzure.Messaging.NotificationHubs;
using Xamarin.Essentials;

namespace QuareDor
{
    [Application(Debuggable = false, Theme = "@style/DortebexTheme")]
    public class DortebexApplication : _SharedDortebexApplication, INotificationListener
    {
        /// <summary>
        /// Shared by both service groups and the locator; it is set once in InitServices.
        /// </summary>
        public IStorageService Storage { get; private set; }
        ICurrentLocationService _currentLocationService;
        private ISerializerService _serializerService;
        private IPushNotificationService _pushNotificationService;
        private CustomerServices _customerService;
        private ManagerServices _managerService;
        private StripeService _stripeService;
        /// <summary>
        /// OnPushNotificationReceived posts to this channel, which CreateNotificationChannel
        /// registers on API 26 and later.
        /// </summary>
        internal static readonly string CHANNEL_ID = "my_notification_channel";
        /// <summary>
        /// Held only in memory, so it starts again at zero in each new process; it feeds the number
        /// shown on the notification.
        /// </summary>
        int _notificationCount = 0;
        /// <summary>
        /// Groups the manager-side services over the same storage service; only the account service
        /// also takes the push service.
        /// </summary>
        public class ManagerServices
        {
            private IBookingService_Mngr _bookingService;
            private INotificationService_Mngr _notificationService;
            private IAccountService_Mngr _accountService;
            private ISessionService_Mngr _sessionService;
            private IDocumentService_Mngr _documentService;

            public ManagerServices(IStorageService storageService, IPushNotificationService pushNotificationService)
            {
                _bookingService = new BookingService_Mngr(storageService);
                _notificationService = new NotificationService_Mngr(storageService);
                _accountService = new AccountService_Mngr(storageService, pushNotificationService);
                _sessionService = new SessionService_Mngr(storageService);
                _documentService = new DocumentService_Mngr(storageService);
            }

            public IAccountService_Mngr Accounts
            {
                get { return _accountService; }
            }
            public IBookingService_Mngr Bookings
            {
                get { return _bookingService; }
            }
            public INotificationService_Mngr Notifications
            {
                get { return _notificationService; }
            }
            public ISessionService_Mngr Sessions
            {
                get { return _sessionService; }
            }
            public IDocumentService_Mngr Documents
            {
                get { return _documentService; }
            }
        }
        /// <summary>
        /// Groups the customer-side services. The user service is built first because the booking
        /// and account services take it in their constructors, so moving it below them would pass
        /// them null.
        /// </summary>
        public class CustomerServices
        {
            private ISessionService_Ctmr _classService;
            private IBookingService_Ctmr _bookingService;
            private ICompanyService_Ctmr _companyService;
            private IUserService_Ctmr _userService;
            private INotificationService_Ctmr _notificationService;
            private IAccountService_Ctmr _accountService;

            public CustomerServices(IStorageService storageService, IPushNotificationService pushNotificationService)
            {
                _userService = new UserService_Ctmr(storageService);
                _classService = new SessionService_Ctmr(storageService);
                _companyService = new CompanyService_Ctmr(storageService);
                _bookingService = new BookingService_Ctmr(_userService, storageService);
                _notificationService = new NotificationService_Ctmr(storageService);
                _accountService = new AccountService_Ctmr(_userService, storageService, pushNotificationService);
            }

            public IAccountService_Ctmr Accounts
            {
                get { return _accountService; }
            }
            public IBookingService_Ctmr Bookings
            {
                get { return _bookingService; }
            }
            public ISessionService_Ctmr Classes
            {
                get { return _classService; }
            }
            public ICompanyService_Ctmr Companies
            {
                get { return _companyService; }
            }
            public INotificationService_Ctmr Notifications
            {
                get { return _notificationService; }
            }
            public IUserService_Ctmr Users
            {
                get { return _userService; }
            }
        }
        /// <summary>
        /// Xamarin.Android calls this constructor when it wraps the Java-side application object;
        /// the handle and ownership pass straight to the base.
        /// </summary>
        public DortebexApplication(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            VersionTracking.Track();

            InitServices();
            InitBaseUI();
        }

        private void InitServices()
        {
            InitSettings();

            // Storage needs the serializer, and both service groups and the locator need Storage
            // and the push service, so these lines must keep this order.
            _serializerService = new SerializerService();
            Storage = new StorageService(_serializerService);
            _currentLocationService = new CurrentLocationService();
            _pushNotificationService = new PushNotificationService();
            _customerService = new CustomerServices(Storage, _pushNotificationService);
            _managerService = new ManagerServices(Storage, _pushNotificationService);
            // The Forms pages reach the customer services through this locator.
            TelraZo.Services.Default.Initialise(Storage, _pushNotificationService);
            _stripeService = new StripeService();

            // Starts App Center with Analytics and Crashes, using the secret from the shared
            // settings.
            AppCenter.Start(TelraZo.SharedAppSettings.Current.AZURE_MOBILE_APP_SECRET_ANDROID, typeof(Analytics), typeof(Crashes));
            // The listener is registered before the hub starts, so hub messages are routed to
            // OnPushNotificationReceived on this object.
            NotificationHub.SetListener(this);
            NotificationHub.Start(this, TelraZo.SharedAppSettings.Current.AZURE_HUBS_NAME, TelraZo.SharedAppSettings.Current.AZURE_HUBS_CONNECTION_STRING);
            CreateNotificationChannel();
        }

        private void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            // Its id must match the CHANNEL_ID given to the notification builder, or posts to it
            // are not shown on API 26 and later.
            var channel = new NotificationChannel(CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Turns each hub message into a local notification. Tapping it opens the manager
        /// notification list when the customer account has a company, and the customer launch
        /// screen otherwise.
        /// </summary>
        public void OnPushNotificationReceived(Context context, INotificationMessage message)
        {
            Type activity = Customer.Accounts.HasCompany
                    ? typeof(Controllers.Manager.Notifications.NotificationsListController)
                    : typeof(Controllers.Customer.Notifications.NotificationLaunchController);
            var intent = new Intent(context, activity);
            // ClearTop reuses an existing instance of the target screen and closes the screens
            // above it instead of stacking another.
            intent.AddFlags(ActivityFlags.ClearTop);
            // Request code 0 with OneShot, so the pending intent can be sent only once.
            var pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.OneShot);

            // SetNumber counts this message too: with the counter at 2, this push shows 3, and the
            // counter becomes 3 after posting.
            var builder = new NotificationCompat.Builder(context, CHANNEL_ID);
            builder
                .SetContentTitle(message.Title)
                .SetSmallIcon(Resource.Drawable.DortebexLogo2)
                .SetContentText(message.Body)
                .SetAutoCancel(true)
                .SetShowWhen(false)
                .SetContentIntent(pendingIntent)
                .SetNumber(_notificationCount + 1)
                .SetDefaults(NotificationCompat.DefaultSound | NotificationCompat.DefaultVibrate);

            // Public visibility shows the full content on the lock screen; it is set only from API
            // 21 up.
            if(BuildVersionCodes.Lollipop <= Build.VERSION.SdkInt)
            {
                builder.SetVisibility(NotificationCompat.VisibilityPublic);
            }

            var notificationManager = NotificationManagerCompat.From(context);
            // Every message uses id 0, so each new push replaces the previous notification instead
            // of adding another.
            notificationManager.Notify(0, builder.Build());

            _notificationCount++;
        }

        private void InitSettings()
        {
        }

        public ManagerServices Manager
        {
            get
            {
                return _managerService;
            }
        }

        public CustomerServices Customer
        {
            get
            {
                return _customerService;
            }
        }

        public StripeService Stripe
        {
            get
            {
                return _stripeService;
            }
        }

        private void InitBaseUI()
        {
            // Sets the static default image resource on AsyncImageView to a grey profile picture
            // drawable.
            AsyncImageView.DefaultImageResourceID = Resource.Drawable.Profile_Pic_DarkGrey;
        }

        public ICurrentLocationService CurrentLocationServiceShared
        {
            get
            {
                return _currentLocationService;
            }
        }
    }
}
