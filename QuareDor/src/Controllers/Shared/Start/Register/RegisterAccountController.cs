/*
 * Collects the email and password for a new account and forwards them to the next sign-up screen.
 * OnCreate wires up the fields and the Next button, PopulateFromExtras reads whether a manager is
 * being created, and SetUI uses that flag for the progress bar. Next_Clicked validates, fills in
 * the account and branches: manager sign-ups go to RegisterIntroductionsController and others to
 * RegisterStep2Controller.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using MelveDor.Client.v1.Model;
using QuareDor.Controllers.Member.Login;
using DalraNix.Widgets;
using DalraNix.Utils;
using DalraNix.Extensions;
using Android.Net;
using QuareDor.Controllers.Shared.Start.Register.Customer;
using QuareDor.Controllers.Shared.Start.Register.Manager;
using QuareDor.Controllers.Manager;
using Android.Text;
using Android.Content.PM;

namespace QuareDor.Controllers.Shared.Start.Register
{
    [Activity(Label = "Sign up", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class RegisterAccountController : _BaseRegisterController
    {
        /// <summary>
        /// Defaults to false, so with no extras the customer path is taken.
        /// </summary>
        bool _isCreatingManager = false;
        EditTextWithIcon _txtEmail, _txtPassword;

        public const string BUNDLEKEY_PASSWORD = "QuareDor.Controllers.Shared.Start.Register.RegisterAccountController.Password";
        public const string BUNDLEKEY_COMPANY = "QuareDor.Controllers.Shared.Start.Register.RegisterAccountController.Company";

        Account _account;
        string _password;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.View_Register_Email);

            // One Account instance is kept for the activity's life, and each Next tap overwrites
            // its email before it is packed.
            _account = new Account();

            _txtEmail = FindViewById<EditTextWithIcon>(Resource.Id.txtEmail);
            _txtEmail.Hint = "Email address";
            _txtEmail.InputType = InputTypes.TextVariationEmailAddress | InputTypes.ClassText;
            _txtEmail.SetImage(Resource.Drawable.icon_email);

            _txtPassword = FindViewById<EditTextWithIcon>(Resource.Id.txtPassword);
            _txtPassword.Hint = "Password";
            _txtPassword.InputType = InputTypes.TextVariationPassword | InputTypes.ClassText;
            _txtPassword.SetImage(Resource.Drawable.lock_icon);

            TextView button = FindViewById<TextView>(Resource.Id.next_button);
            button.Click += Next_Clicked;
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            if (extras != null)
            {
                _isCreatingManager = extras.GetBoolean(BUNDLEKEY_CREATINGMANAGER);
            }
        }

        protected override void SetUI()
        {
            base.SetUI();

            ProgressBarView progressBarView = FindViewById<ProgressBarView>(Resource.Id.progress_bar_wrapper);
            // The manager flow counts this screen as step 2 of 5, and the customer flow counts it
            // as step 3 of 5.
            progressBarView.SetProgress(_isCreatingManager ? 2 : 3, 5);
        }

        bool IsValid()
        {
            bool isValid = true;

            // Checks run in order and stop at the first failure, so only one alert shows.
            if (String.IsNullOrWhiteSpace(_txtEmail.Text))
            {
                isValid = false;
                ShowAlert("Error", "Please enter an email address");
            }

            else if (!_txtEmail.Text.Contains("@"))
            {
                isValid = false;
                ShowAlert(Resource.String.ErrorTitle_General, Resource.String.ErrorText_InvalidEmail);
            }

            else if (String.IsNullOrWhiteSpace(_txtPassword.Text))
            {
                isValid = false;
                ShowAlert(Resource.String.ErrorTitle_General, Resource.String.ErrorText_InvalidPassword);
            }

            return isValid;
        }

        void Next_Clicked(object sender, EventArgs e)
        {
            if (IsValid())
            {
                HideKeyboard();
                _account.Email = _txtEmail.Text.Trim();
                _password = _txtPassword.Text;

                Bundle extras = new Bundle();
                extras.PutDataObject(BUNDLEKEY_ACCOUNT, _account);
                extras.PutBoolean(BUNDLEKEY_CREATINGMANAGER, _isCreatingManager);

                if (_isCreatingManager)
                {
                    // The password is stored under the receiving screen's own key constant,
                    // because that screen reads it back with that constant.
                    extras.PutString(RegisterIntroductionsController.BUNDLEKEY_PASSWORD, _password);

                    LaunchActivity(typeof(RegisterIntroductionsController), extras);
                }

                else
                {
                    extras.PutString(RegisterStep2Controller.BUNDLEKEY_PASSWORD, _password);

                    LaunchActivity(typeof(RegisterStep2Controller), extras);
                }   
            }
        }
    }
}
