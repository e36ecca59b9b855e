/*
 * Shows a company's payments menu: the pending payout balance, a link to payment history, and a
 * verification button when the company still has outstanding requirements. The balance loads when
 * the screen is created. The verification button asks the service whether verification is needed
 * and, if so, opens PaymentVerificationOverviewController for a result. When that screen returns
 * Ok, OnActivityResult checks again. Once nothing more is required, it hides the button and thanks
 * the user.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using MelveDor.Client;
using MelveDor.Client.v1.Model;
using TelraZo.UI;
using DalraNix.Controllers;
using DalraNix.Extensions;
using DalraNix.Widgets;

namespace QuareDor.Controllers.Manager.Settings.Payments
{
    [Activity(Label = "Manage your payments", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class PaymentsMenuController : _BaseManagerController
    {
        public const string BUNDLEKEY_COMPANY = "BUNDLEKEY_COMPANY";
        /// <summary>
        /// OnActivityResult does not compare the request code; it reacts to any Ok result.
        /// </summary>
        public const int REQUESTCODE_VERIFICATION = 1;

        /// <summary>
        /// Must come from the extras, because SetUI reads VerificationRequired and LoadBalanceAsync
        /// reads Currency.
        /// </summary>
        private Company _company;
        private TextView _textBalance;
        private ActionButton _verification;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ManagerPaymentMenu);

            // The continuation runs on the UI context and shows an error from loading the balance.
            LoadBalanceAsync().ContinueWith(a => { if (a.Exception != null) HandleException(a.Exception); }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            _company = extras.GetDataObject<Company>(BUNDLEKEY_COMPANY);
        }

        protected override void SetUI()
        {
            base.SetUI();

            var paymentHistory = FindActionButton(Resource.Id.btnPaymentHistory);
            paymentHistory.SetText("Payment History");
            paymentHistory.SetImage(Resource.Drawable.ic_history);
            paymentHistory.Click += (sender, e) =>
            {
                var bundle = new Bundle();
                bundle.PutDataObject(BUNDLEKEY_COMPANY, _company);
                LaunchActivity(typeof(PaymentHistoryController), bundle);
            };

            _textBalance = FindTextView(Resource.Id.textPaymentBalance);

            _verification = FindActionButton(Resource.Id.btnVerification);
            _verification.SetText("Additional Information Required!");
            _verification.SetImage(Resource.Drawable.ic_account_circle);
            // Shown only when VerificationRequired is non-null and has at least one entry.
            _verification.Visibility = (_company.VerificationRequired != null && _company.VerificationRequired.Length > 0) ? ViewStates.Visible : ViewStates.Gone;
            _verification.Click += async (sender, e) =>
            {
                await LoadVerification();
            };
        }

        /// <summary>
        /// Asks the service whether verification is still needed and opens the returned redirect
        /// URL in PaymentVerificationOverviewController, whose result OnActivityResult handles.
        /// </summary>
        protected async Task LoadVerification()
        {
            this.ShowLoading();
            try
            {
                // Passes the verification screen's hook URLs; that screen finishes as soon as its
                // web view reaches either of them.
                var ver = await DortebexApp.Manager.Accounts.CheckForVerificationAsync(_company, Verify.PaymentVerificationOverviewController.STRIPE_VERIFICATION_SUCCESS_URL, Verify.PaymentVerificationOverviewController.STRIPE_VERIFICATION_FAILURE_URL);
                this.HideLoading();
                // When no verification is needed, the call just hides the loading indicator and
                // nothing opens.
                if (ver.RequiresVerification)
                {
                    var bundle = new Bundle();
                    bundle.PutDataObject(Verify.PaymentVerificationOverviewController.BUNDLEKEY_VERIFICATION, ver);
                    LaunchActivityForResult(typeof(Verify.PaymentVerificationOverviewController), bundle, REQUESTCODE_VERIFICATION);
                }
            }
            catch (ApiException ex)
            {
                this.HideLoading();
                this.HandleApiException(ex);
            }
            catch (Exception ex)
            {
                this.HideLoading();
                this.HandleException(ex);
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // A canceled result is ignored and the verification button stays as it was.
            if (resultCode == Result.Ok)
            {
                ShowLoading();
                var ret = DortebexApp.Manager.Accounts.CheckForVerificationAsync(_company, "https://www.fakestripe.com/success", "https://www.fakestripe.com/failure");
                ret.ContinueWith((a) =>
                {
                    HideLoading();
                    // A failed check shows its error instead of reading a.Result.
                    if (a.Exception != null)
                        HandleException(a.Exception);
                    else if (!a.Result.RequiresVerification)
                    {
                        _verification.Visibility = ViewStates.Gone;
                        ShowAlert("Thank you", "All additional verification information has be submitted successfully.");
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// A null payout shows a zero balance in the company's currency. Errors propagate to the
        /// continuation set up in OnCreate.
        /// </summary>
        private async Task LoadBalanceAsync()
        {
            var payout = await DortebexApp.Manager.Accounts.GetPendingPayoutAsync();
            if (payout != null)
            {
                _textBalance.Text = Strings.GetPriceString(payout.Total, _company.Currency);
            }
            else
            {
                _textBalance.Text = Strings.GetPriceString(0, _company.Currency);
            }
        }
    }
}
