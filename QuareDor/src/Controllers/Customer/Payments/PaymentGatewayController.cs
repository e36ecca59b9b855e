/*
 * Runs a payment inside a WebView. The Payment and Booking arrive serialized in the extras, and
 * the view loads the payment's PaymentUrl with JavaScript on. The nested PaymentWebViewClient
 * checks every page that starts loading. When an address carries a data query parameter, that
 * value is parsed into an AppBridgeDataObject and handed to Completed. A succeeded status marks
 * the booking Confirmed and replaces this screen with PaymentConfirmationController; anything else
 * shows an alert whose dismissal closes the screen.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using MelveDor.Api.Constants;
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
using TelraZo.PaymentGateway;
using DalraNix.Extensions;

namespace QuareDor.Controllers.Customer.Payments
{
    /// <summary>
    /// Takes the payment for a booking on the payment provider's page; the page hands its outcome
    /// back in the data parameter of the address it finishes on.
    /// </summary>
    [Activity(Label = "Payment", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PaymentGatewayController : _BaseCustomerController
    {
        public const string PAYMENT_KEY = "QuareDor.Controllers.Customer.Payments.PaymentGatewayController.Payment";
        public const string BOOKING_KEY = "QuareDor.Controllers.Customer.Payments.PaymentGatewayController.Booking";

        Payment _payment;
        Booking _booking;
        WebView _webView;

        /// <summary>
        /// Holds the controller so it can call Completed, which is private; a nested class may
        /// reach it.
        /// </summary>
        class PaymentWebViewClient : WebViewClient
        {
            readonly PaymentGatewayController _controller;

            public PaymentWebViewClient(PaymentGatewayController controller)
            {
                _controller = controller;
            }

            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                base.OnPageStarted(view, url, favicon);
                // For an address whose query is ?data=abc this gives abc. Without that parameter
                // it gives null, and the page loads on with nothing done.
                var data = System.Web.HttpUtility.ParseQueryString(new Uri(url).Query)["data"];
                if (data != null)
                    _controller.Completed(AppBridgeDataObject.FromMessage(data));
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.customer_payment_gateway);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);
            _payment = extras.GetDataObject<Payment>(PAYMENT_KEY);
            _booking = extras.GetDataObject<Booking>(BOOKING_KEY);
        }

        protected override void SetUI()
        {
            base.SetUI();
            SetTitle(_payment.Description);

            _webView = FindViewById<WebView>(Resource.Id.payment_webview);
            // The provider's page is loaded with JavaScript on.
            _webView.Settings.JavaScriptEnabled = true;
            _webView.SetWebViewClient(new PaymentWebViewClient(this));
            _webView.LoadUrl(_payment.PaymentUrl);
        }

        void Completed(AppBridgeDataObject result)
        {
            // Status is compared with the name of the succeeded enum member, the string
            // "succeeded". A null result, or any other status, takes the failure path below.
            if (result != null && result.Status == nameof(Payment.PaymentStatuses.succeeded))
            {
                // Only this local copy is changed, and it is then passed on to the confirmation
                // screen.
                _booking.Status = BookingTypes.Confirmed;
                var bundle = new Bundle();
                bundle.PutDataObject(PaymentConfirmationController.BOOKING_KEY, _booking);
                LaunchActivity(typeof(PaymentConfirmationController), bundle);
                // Finishing removes the payment page from the back stack, so Back from the
                // confirmation does not reopen it.
                Finish();
                return;
            }

            // The booking still waits for its payment, which the class details can start again.
            ShowAlert("Payment not taken", result?.DataObject?.StatusMessage ?? "Your payment could not be taken, please try again.", d => Finish());
        }
    }
}
