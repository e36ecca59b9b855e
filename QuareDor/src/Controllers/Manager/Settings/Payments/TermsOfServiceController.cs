/*
 * Shows the payment terms as HTML text whose links can be tapped. When Next is pressed, it
 * forwards the company received in its extras to BankDetailsController. If no extras arrive, the
 * company stays null and null is forwarded.
 */
using Android.OS;
using TelraZo;
using DalraNix.Extensions;
using QuareDor.Controllers.Manager.Settings.Payments;
using System;

namespace QuareDor.Controllers.Manager.Settings.Payments
{
    [Android.App.Activity(Label = "Agreement", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class TermsOfServiceController : _BaseManagerController
    {
        #region CONSTANTS       
        public const string BUNDLE_KEY_COMPANY = "KEY_COMPANY";
        /// <summary>
        /// Markup that Html.FromHtml turns into a styled span, with one link to the app's terms and
        /// one to the payment provider's agreement.
        /// </summary>
        private const string TERMS_HTML = @"
By setting up your account to receive payments, you agree to our <a href='https://www.gymapp.example/terms-and-conditions'>Terms & Conditions</a> and the <a href='https://stripe.com/connect-account/legal'>Stripe Connected Account Agreement</a>.";
        private MelveDor.Client.v1.Model.Company _company;
        #endregion

        #region INIT
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.termsOfService);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            if (extras != null)
            {
                _company = extras.GetDataObject<MelveDor.Client.v1.Model.Company>(BUNDLE_KEY_COMPANY);
            }
        }

        protected override void SetUI()
        {
            var txtTOS = this.FindTextView(Resource.Id.txtTOS);
            txtTOS.TextFormatted = Android.Text.Html.FromHtml(TERMS_HTML);
            // Without LinkMovementMethod the anchors would show as links but do nothing when
            // tapped.
            txtTOS.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;

            var btnNext = this.FindButton(Resource.Id.btnNext);
            btnNext.Click += (object sender, EventArgs e) =>
            {
                var bundle = new Bundle();
                // Uses BankDetailsController's key constant, because that is the key its
                // PopulateFromExtras reads.
                bundle.PutDataObject(BankDetailsController.BUNDLEKEY_COMPANY, _company);
                this.LaunchActivity(typeof(BankDetailsController), bundle);
            };
        }

        #endregion

    }
}
