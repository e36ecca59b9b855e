/*
 * Member sign-up step built on the shared name-and-phone screen. After the base has validated the
 * input and stored the name and phone in the account, Next opens the privacy notice page inside a
 * ContentPageController and listens for that page's agreed message. On agreement, Agreed creates
 * the account, signs in with the same e-mail and password, records the privacy agreement and
 * replaces the task with the customer host.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using DalraNix.Controllers;
using Dortebex.UI.Pages.Customer.Register;
using QuareDor.Controllers.Customer;
using Xamarin.Forms;

namespace QuareDor.Controllers.Shared.Start.Register.Customer
{
    /// <summary>
    /// Step 4 of the member sign-up: the member's name and phone, then the privacy notice; agreeing
    /// to it creates the account, signs in and records the agreement.
    /// </summary>
    [Activity(Label = "Sign up", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class RegisterStep2Controller : _BaseRegisterNameController
    {
        /// <summary>
        /// The key under which the previous step passes the password; the base reads it through
        /// PasswordKey.
        /// </summary>
        public const string BUNDLEKEY_PASSWORD = "QuareDor.Controllers.Shared.Start.Register.Customer.RegisterStep2Controller.Password";

        /// <summary>
        /// Shown as 4 of 5 on the base's progress bar.
        /// </summary>
        protected override int Step => 4;

        protected override string PasswordKey => BUNDLEKEY_PASSWORD;

        protected override void Next()
        {
            // Unsubscribing before subscribing keeps a single subscription if Next runs again. One
            // agreement therefore starts one account creation, not several.
            MessagingCenter.Unsubscribe<PrivacyNoticePage>(this, PrivacyNoticePage.COMMAND_AGREED);
            MessagingCenter.Subscribe<PrivacyNoticePage>(this, PrivacyNoticePage.COMMAND_AGREED, page => Agreed());

            var extras = new Bundle();
            extras.PutString(ContentPageController.CONTENT_PAGE_TYPE, typeof(PrivacyNoticePage).AssemblyQualifiedName);
            extras.PutString("ContentPageTitle", "Privacy Notice");
            LaunchActivity(typeof(ContentPageController), extras);
        }

        /// <summary>
        /// The three awaited calls run in order. Any exception skips the remaining calls and the
        /// navigation, keeps the subscription and leaves the notice open, so agreeing again reruns
        /// all three calls.
        /// </summary>
        async void Agreed()
        {
            // The privacy notice is the screen showing, so progress and errors appear on it.
            var screen = CurrentActivity ?? this;
            screen.ShowLoading("Creating your account...");
            try
            {
                var accounts = DortebexApp.Customer.Accounts;
                await accounts.CreateAccount(_account.FirstName, _account.LastName, _account.Email, _password, _account.Telephone);
                await accounts.Login(_account.Email, _password);
                await accounts.RegisterPrivacyAgreementAsync(PrivacyNoticePage.PRIVACY_TAG);
                screen.HideLoading();
                // The subscription is dropped only on the success path.
                MessagingCenter.Unsubscribe<PrivacyNoticePage>(this, PrivacyNoticePage.COMMAND_AGREED);
                LaunchActivity(typeof(CustomerHostController), ActivityFlags.ClearTask | ActivityFlags.NewTask);
            }
            catch (Exception ex)
            {
                screen.HideLoading();
                screen.HandleException(ex, false);
            }
        }
    }
}
