/*
 * Holds app configuration as public fields whose initialisers form the default values. Named
 * static properties (Release, Velvatra, Dev1, Test, Staging) each build a fresh instance that
 * overrides a subset of those fields. Init installs one of them as the object returned by Current.
 * If Current is read before Init, it falls back to Release and keeps it until Init replaces it.
 */
namespace TelraZo
{
    /// <summary>
    /// Used to populate config settings for the app.
    /// </summary>
    public class SharedAppSettings
    {
        #region Customer-side app
        public string FIREBASE_SENDER_ID = "<FIREBASE_SENDER_ID>";

        /// <summary>
        /// Shared key used by the mobile apps, security benefits are minimal.
        /// </summary>
        public string AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS>";
        public string AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID>";
        /// <summary>
        /// Every named configuration except Release sets this build label.
        /// </summary>
        public string AppBuild = "";

        /// <summary>
        /// Used when calling the PIA.
        /// </summary>
        public string PLATFORM_APIURL = "https://api.platform.example";
        public string PLATFORM_PARTNERKEY = "<PLATFORM_PARTNERKEY>";

        public string STRIPE_KEY_PUBLISHABLE = "<STRIPE_LIVE_PUBLISHABLE_KEY>";

        /// <summary>
        /// Used for online help
        /// </summary>
        public string HelpEmail = "support@helpdesk.example";
        /// <summary>
        /// The help address and helpdesk fields are never overridden, so every configuration uses
        /// these defaults.
        /// </summary>
        public string FRESHDESK_KEY = "<FRESHDESK_KEY>";
        public string FRESHDESK_URL = "https://helpdesk.example/api/v2";

        /// <summary>
        /// AZURE HUB
        /// </summary>
        public string AZURE_HUBS_CONNECTION_STRING = "Endpoint=sb://prod-notification-hub-001.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<PROD_HUB_ACCESS_KEY>";
        /// <summary>
        /// No configuration overrides the hub name, so all of them share it. Only Dev1 and Test
        /// override the hub connection string.
        /// </summary>
        public string AZURE_HUBS_NAME = "melvedor";
        #endregion

        static SharedAppSettings _current;
        public static SharedAppSettings Current
        {
            get
            {
                if (_current == null)
                {
                    // Only a read made before Init sets this fallback. Code that already holds the
                    // returned object keeps it even after a later Init.
                    _current = Release;
                }

                return _current;
            }
        }

        public static void Init(SharedAppSettings settings)
        {
            // Passing null makes the next read of Current fall back to Release again.
            _current = settings;
        }

        #region Config
        public static SharedAppSettings Release
        {
            // Each read builds a new object, so changes to one returned instance do not reach the
            // next read.
            get
            {
                // Overrides nothing, so it is exactly the field defaults above.
                return new SharedAppSettings
                {
                };
            }
        }

        public static SharedAppSettings Velvatra
        {
            get
            {
                // Overrides the API URL, partner key, both mobile secrets, build label and
                // STRIPE_KEY_PUBLISHABLE, but keeps the default hub connection string.
                return new SharedAppSettings
                {
                    PLATFORM_APIURL = "https://internaltest.example",
                    PLATFORM_PARTNERKEY = "<TEST_PLATFORM_PARTNERKEY>",
                    AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS_TEST>",
                    AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID_TEST>",
                    AppBuild = "VELVATRA",
                    STRIPE_KEY_PUBLISHABLE = "<STRIPE_TEST_PUBLISHABLE_KEY>",
                };
            }
        }

        public static SharedAppSettings Dev1
        {
            get
            {
                // Same overrides as Velvatra, plus its own hub connection string.
                return new SharedAppSettings
                {
                    AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS_TEST>",
                    AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID_TEST>",
                    AppBuild = "DEV1",

                    PLATFORM_APIURL = "https://api-dev-platform-002.example",
                    PLATFORM_PARTNERKEY = "<TEST_PLATFORM_PARTNERKEY>",
                    STRIPE_KEY_PUBLISHABLE = "<STRIPE_TEST_PUBLISHABLE_KEY>",
                    AZURE_HUBS_CONNECTION_STRING = "Endpoint=sb://dev-notification-hub-002.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<DEV_HUB_ACCESS_KEY>",
                };
            }
        }

        public static SharedAppSettings Test
        {
            get
            {
                // Like Dev1, this also overrides the hub connection string.
                return new SharedAppSettings
                {
                    PLATFORM_APIURL = "https://api-test-platform-001.example",
                    PLATFORM_PARTNERKEY = "<TEST_PLATFORM_PARTNERKEY>",
                    AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS_TEST>",
                    AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID_TEST>",
                    AppBuild = "TEST",
                    STRIPE_KEY_PUBLISHABLE = "<STRIPE_TEST_PUBLISHABLE_KEY>",
                    AZURE_HUBS_CONNECTION_STRING = "Endpoint=sb://test-notification-hub-001.servicebus.windows.net/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<TEST_HUB_ACCESS_KEY>",
                };
            }
        }

        public static SharedAppSettings Staging
        {
            get
            {
                // Overrides the same fields as Velvatra, with its own mobile secrets, and keeps
                // the default hub connection string.
                return new SharedAppSettings
                {
                    PLATFORM_APIURL = "https://api-stag-platform-001.example/",
                    PLATFORM_PARTNERKEY = "<TEST_PLATFORM_PARTNERKEY>",
                    AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS_STAGING>",
                    AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID_STAGING>",
                    
                    STRIPE_KEY_PUBLISHABLE = "<STRIPE_TEST_PUBLISHABLE_KEY>",
                    AppBuild = "STAGING"
                    };
            }
        }

        #endregion
    }
}
