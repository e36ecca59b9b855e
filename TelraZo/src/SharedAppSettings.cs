/*
 * Holds per-environment app settings: the API base URL, partner and payment keys, mobile app and
 * notification hub credentials, the help email and the cancellation page. The field initializers
 * are the release values. The Debug, Dev, Test and Staging presets each build a new instance and
 * override only some fields, so any field a preset omits keeps its release value. Current returns
 * the instance passed to Init, or creates a Release instance on first read if Init was not called
 * before.
 */
namespace TelraZo
{
	public class SharedAppSettings
	{
		private static SharedAppSettings _current;

		public static SharedAppSettings Current
		{
			get
			{
				// Init(null) also leads here, so the next read falls back to a fresh Release
				// instance.
				if (_current == null)
					_current = Release;
                
				return _current;
			}
		}

		/// <summary>
		/// Call this before the first read of Current to choose an environment; a later call
		/// replaces the instance for all later reads.
		/// </summary>
		public static void Init(SharedAppSettings settings)
		{
			_current = settings;
		}

		public static SharedAppSettings Release
		{
			// Builds a new instance on every access, carrying only the field defaults.
			get { return new SharedAppSettings(); }
		}

		public static SharedAppSettings Debug
		{
			get
			{
				// Debug leaves the cancellation URL and the notification hub connection string at
				// their release defaults, and Staging does the same.
				return new SharedAppSettings()
				{
					AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS_DEV>",
					AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID_DEV>",
					AppBuild = "DEBUG",
					PLATFORM_APIURL = "https://dev1-api.platform.example",
					PLATFORM_PARTNERKEY = "<PLATFORM_PARTNERKEY_DEV>",
					STRIPE_KEY_PUBLISHABLE = "<STRIPE_KEY_PUBLISHABLE_TEST>",
				};
			}
		}

		public static SharedAppSettings Dev
		{
			get
			{
				return new SharedAppSettings()
				{
					AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS_DEV>",
					AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID_DEV>",
					AppBuild = "DEV",
					PLATFORM_APIURL = "https://api-dev.platform.example/",
					PLATFORM_PARTNERKEY = "<PLATFORM_PARTNERKEY_DEV>",
					STRIPE_KEY_PUBLISHABLE = "<STRIPE_KEY_PUBLISHABLE_TEST>",
					PLATFORM_CANCELLATION_URL = "https://account-dev.platform.example/templates/delete-everything/Default.aspx",
					AZURE_HUBS_CONNECTION_STRING = "Endpoint=sb://dev-notification-hub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SHARED_ACCESS_KEY_DEV>"
				};
			}
		}

		public static SharedAppSettings Test
		{
			get
			{
				return new SharedAppSettings()
				{
					PLATFORM_APIURL = "https://api-test.platform.example/",
					PLATFORM_PARTNERKEY = "<PLATFORM_PARTNERKEY_DEV>",
					AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS_DEV>",
					AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID_DEV>",
					AppBuild = "TEST",
					STRIPE_KEY_PUBLISHABLE = "<STRIPE_KEY_PUBLISHABLE_TEST>",
					PLATFORM_CANCELLATION_URL = "https://account-test.platform.example/templates/delete-everything/Default.aspx",
					AZURE_HUBS_CONNECTION_STRING = "Endpoint=sb://test-notification-hub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SHARED_ACCESS_KEY_TEST>"
				};
			}
		}

		public static SharedAppSettings Staging
		{
			get
			{
				return new SharedAppSettings
				{
					PLATFORM_APIURL = "https://api-staging.platform.example",
					PLATFORM_PARTNERKEY = "<PLATFORM_PARTNERKEY_DEV>",
					AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS_STAGING>",
					AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID_STAGING>",
					STRIPE_KEY_PUBLISHABLE = "<STRIPE_KEY_PUBLISHABLE_TEST>",
					AppBuild = "STAGING",
				};
			}
		}

		public string AZURE_MOBILE_APP_SECRET_IOS = "<AZURE_MOBILE_APP_SECRET_IOS>";
		public string AZURE_MOBILE_APP_SECRET_ANDROID = "<AZURE_MOBILE_APP_SECRET_ANDROID>";
		/// <summary>
		/// Empty for Release; the presets label their build, for example DEBUG.
		/// </summary>
		public string AppBuild = "";

		public string PLATFORM_APIURL = "https://api.platform.example";
		public string PLATFORM_PARTNERKEY = "<PLATFORM_PARTNERKEY>";
		public string STRIPE_KEY_PUBLISHABLE = "<STRIPE_KEY_PUBLISHABLE>";
		/// <summary>
		/// No preset sets HelpEmail or AZURE_HUBS_NAME, so every environment shares them.
		/// </summary>
		public string HelpEmail = "support@helpdesk.example";
		public string PLATFORM_CANCELLATION_URL = "https://myaccount.app.example/templates/delete-everything/Default.aspx";

		/* Azure Notification Hubs details */
		public string AZURE_HUBS_CONNECTION_STRING = "Endpoint=sb://prod-notification-hub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<SHARED_ACCESS_KEY>";
		public string AZURE_HUBS_NAME = "notification-hub";

	}
}
