/*
 * Manager sign-up step built on the shared name-and-phone screen. After the base fills in the
 * account, Next hands the account, the password and a new empty Company to
 * RegisterFinallyController, with a flag saying a manager is being created.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;

namespace QuareDor.Controllers.Shared.Start.Register.Manager
{
    /// <summary>
    /// Step 3 of the business sign-up: the manager's name and phone; the business itself comes
    /// next.
    /// </summary>
    [Activity(Label = "Sign up", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class RegisterIntroductionsController : _BaseRegisterNameController
    {
        public const string BUNDLEKEY_PASSWORD = "QuareDor.Controllers.Shared.Start.Register.Manager.RegisterIntroductionsController.Password";

        protected override int Step => 3;

        protected override string PasswordKey => BUNDLEKEY_PASSWORD;

        protected override void Next()
        {
            var extras = new Bundle();
            extras.PutDataObject(BUNDLEKEY_ACCOUNT, _account);
            extras.PutBoolean(BUNDLEKEY_CREATINGMANAGER, true);
            // The password moves to the key that RegisterFinallyController reads, instead of this
            // screen's own key.
            extras.PutString(RegisterFinallyController.BUNDLEKEY_PASSWORD, _password);
            extras.PutDataObject(RegisterFinallyController.BUNDLEKEY_COMPANY, new Company());
            LaunchActivity(typeof(RegisterFinallyController), extras);
        }
    }
}
