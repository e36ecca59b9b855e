/*
 * Hosts the payment provider's verification page in a WebView and returns to the caller when the
 * flow ends. The Verification from the extras supplies the redirect URL to load.
 * StripeWebViewClient keeps all navigation inside the WebView and shows a loading message while
 * pages load. When a page starts on either hook URL, it sets Result.Ok and finishes, and
 * PaymentsMenuController then checks verification again. StripeWebChromeClient grants camera
 * access only to pages served over https from the redirect URL's host and port.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
using TelraZo.UI;
using DalraNix.Controllers;
using DalraNix.Extensions;
using DalraNix.Widgets;

namespace QuareDor.Controllers.Manager.Settings.Payments.Verify
{
    [Activity(Label = "Stripe Verification", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PaymentVerificationOverviewController : _BaseManagerController
    {
        public const string BUNDLEKEY_COMPANY = "BUNDLEKEY_COMPANY";
        public const string BUNDLEKEY_VERIFICATION = "BUNDLEKEY_VERIFICATION";

        #region Stripe Hooks
        /// <summary>
        /// PaymentsMenuController passes these to CheckForVerificationAsync, and OnPageStarted
        /// matches them as exact strings. Both hooks end with Result.Ok, so the caller tells
        /// success from failure only by checking again.
        /// </summary>
        public const string STRIPE_VERIFICATION_SUCCESS_URL = "https://www.fakestripe.com/success";
        public const string STRIPE_VERIFICATION_FAILURE_URL = "https://www.fakestripe.com/failure";
        #endregion

        #region WebClients and so forth (being used for Stripe.com Payments processing)
        public class StripeWebChromeClient : WebChromeClient
        {
            private readonly Activity _context;
            public StripeWebChromeClient(Activity context)
            {
                _context = context;
            }

            /// <summary>
            /// Only video capture requests are granted or denied here. The origin check runs on the
            /// calling thread, and the decision is applied on the UI thread.
            /// </summary>
            public override void OnPermissionRequest(PermissionRequest request)
            {
                var resources = request.GetResources();
                foreach (var resource in resources)
                {
                    if (resource == PermissionRequest.ResourceVideoCapture)
                    {
                        var allowed = IsVerificationOrigin(request.Origin);
                        _context.RunOnUiThread(() => {
                            if (allowed)
                                request.Grant(new string[] { PermissionRequest.ResourceVideoCapture });
                            else
                                request.Deny();
                        });
                    }
                    if (resource == PermissionRequest.ResourceAudioCapture)
                    {
                    }
                }
            }

            /// <summary>
            /// Accepts an origin only if it uses https and its scheme, host and port match those of
            /// the redirect URL. For example, a page on the redirect host but loaded over http, or
            /// on another port, is refused. Ports are compared as parsed, so both URLs must name
            /// the same port or both leave it out.
            /// </summary>
            private bool IsVerificationOrigin(Android.Net.Uri origin)
            {
                // Returns false when the context is not this controller or no redirect URL is set.
                var redirect = (_context as PaymentVerificationOverviewController)?._verification?.RedirectUrl;
                if (origin == null || string.IsNullOrEmpty(redirect))
                    return false;
                var expected = Android.Net.Uri.Parse(redirect);
                return string.Equals(origin.Scheme, "https", System.StringComparison.OrdinalIgnoreCase)
                    && string.Equals(origin.Scheme, expected.Scheme, System.StringComparison.OrdinalIgnoreCase)
                    && string.Equals(origin.Host, expected.Host, System.StringComparison.OrdinalIgnoreCase)
                    && origin.Port == expected.Port;
            }
        }

        public class StripeWebViewClient : WebViewClient
        {
            private _CoreBaseController _activity;

            public StripeWebViewClient(_CoreBaseController activity)
            {
                _activity = activity;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                // Loading the URL here and returning true keeps every link inside this WebView
                // rather than handing it to another app.
                view.LoadUrl(request.Url.ToString());
                return true;
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
                // The whole URL is compared, so a hook URL with any extra query or path does not
                // end the flow.
                switch (url)
                {
                    case STRIPE_VERIFICATION_SUCCESS_URL:
                    case STRIPE_VERIFICATION_FAILURE_URL:
                        {
                            _activity.SetResult(Result.Ok);
                            _activity.Finish();
                            break;
                        }
                    default:
                        {
                            // Every other page shows the loading message, which OnPageFinished
                            // hides.
                            _activity.ShowLoading("Loading Stripe Verification...");
                            break;
                        }
                }
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                _activity.HideLoading();
            }
        }
        #endregion

        private Verification _verification;
        private WebView _webView;
        private System.Collections.Generic.IDictionary<string, ActionButton> _buttons = new  System.Collections.Generic.Dictionary<string, ActionButton>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ManagerPaymentVerificationOverview);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            _verification = extras.GetDataObject<Verification>(BUNDLEKEY_VERIFICATION);
        }

        protected override void SetUI()
        {
            base.SetUI();

            _webView = FindViewById<WebView>(Resource.Id.webView);
            // JavaScript is enabled for the provider's page, while file access is turned off.
            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.AllowFileAccess = false;
            _webView.Settings.SetPluginState(WebSettings.PluginState.On);
            _webView.Settings.LoadWithOverviewMode = true;
            _webView.Settings.SetSupportZoom(true);

            _webView.SetWebViewClient(new StripeWebViewClient(this));
            _webView.SetWebChromeClient(new StripeWebChromeClient(this));
            // _verification must have arrived in the extras with a RedirectUrl, or nothing can
            // load.
            _webView.LoadUrl(_verification.RedirectUrl);
        }
    }
}
