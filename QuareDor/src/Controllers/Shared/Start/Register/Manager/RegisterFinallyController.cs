/*
 * Final step of the manager sign-up. It collects the business name and phone number, writes them
 * onto the company read from the launching screen's extras, then registers the account and logs it
 * in. PopulateFromExtras supplies the account, password and company that Done_Clicked later sends,
 * so it must run before Done is tapped. The _registered flag carries across taps, so a retry after
 * a failed login does not register again. On success the app moves to the manager host screen as a
 * fresh task.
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
using Android.Content;
using QuareDor.Controllers.Manager;
using Android.Text;
using Android.Content.PM;

namespace QuareDor.Controllers.Shared.Start.Register.Manager
{
    [Activity(Label = "Sign up", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class RegisterFinallyController : _BaseRegisterController
    {
        /// <summary>
        /// These views are looked up in SetUI, and IsValid and Done_Clicked read their text, so
        /// both need SetUI to have run first.
        /// </summary>
        EditTextWithIcon _textBusiness, _textTelephone;

        Account _account;
        Company _company;
        string _password;
        /// <summary>
        /// Stays false until Register returns without throwing, and is never reset while this
        /// activity instance lives.
        /// </summary>
        bool _registered;

        /// <summary>
        /// A launching screen must store the password and company under exactly these strings for
        /// PopulateFromExtras to find them.
        /// </summary>
        public const string BUNDLEKEY_PASSWORD = "QuareDor.Controllers.Shared.Start.Register.Manager.RegisterFinallyController.RegisterFinallyController.Password";
        public const string BUNDLEKEY_COMPANY = "QuareDor.Controllers.Shared.Start.Register.Manager.RegisterFinallyController.RegisterFinallyController.Company";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.View_Register_Step3_Manager);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            _account = extras.GetDataObject<Account>(BUNDLEKEY_ACCOUNT);
            _password = extras.GetString(BUNDLEKEY_PASSWORD);
            _company = extras.GetDataObject<Company>(BUNDLEKEY_COMPANY);
        }

        protected override void SetUI()
        {
            base.SetUI();
            SetTitle("Sign up");

            ProgressBarView progressBarView = FindViewById<ProgressBarView>(Resource.Id.progress_bar_wrapper);
            progressBarView.SetProgress(5, 5);

            _textBusiness = FindViewById<EditTextWithIcon>(Resource.Id.txtBusinessName);
            _textBusiness.InputType = InputTypes.ClassText | InputTypes.TextFlagCapWords;
            _textBusiness.SetImage(Resource.Drawable.edit_text_icon_business);
            _textBusiness.Hint = "Business name";

            _textTelephone = FindViewById<EditTextWithIcon>(Resource.Id.txtTelephone);
            _textTelephone.InputType = InputTypes.ClassPhone;
            _textTelephone.SetImage(Resource.Drawable.edit_text_icon_phone);
            _textTelephone.Hint = "Phone number";

            Button button = FindViewById<Button>(Resource.Id.done_button);
            button.Click += Done_Clicked;
        }

        bool IsValid()
        {
            bool isValid = true;

            // Checks stop at the first empty field, so only one alert shows, and whitespace-only
            // text counts as empty.
            if (String.IsNullOrWhiteSpace(_textBusiness.Text))
            {
                isValid = false;
                ShowAlert("Error", "Please enter your business name.");
            }

            else if (String.IsNullOrWhiteSpace(_textTelephone.Text))
            {
                isValid = false;
                ShowAlert("Error", "Please enter your phone number.");
            }

            return isValid;
        }

        async void Done_Clicked(object sender, EventArgs e)
        {
            if (IsValid())
            {
                HideKeyboard();
                ShowLoading("Just creating your account, won't be long before your classes are jam-packed with new recruits...");


                // These fields are rewritten on every tap, so a retry sends the text as edited
                // after a failure; trimming turns "  Studio  " into "Studio".
                _company.Name = _textBusiness.Text.Trim();
                _company.Telephone = _textTelephone.Text.Trim();
                // The company email is taken from the account's email, which was set before the
                // account was packed into the extras.
                _company.Email = _account.Email;

                try
                {
                    // Login runs only after Register completes, using the same email and password.
                    // If Register throws, Login is never called. Once Register has succeeded, a
                    // retry after a failed Login only logs in again.
                    if (!_registered)
                        await DortebexApp.Manager.Accounts.Register(_account, _password, _company);
                    // Reached only when Register returned or was skipped; if Register throws, the
                    // flag stays false and the next tap calls Register again.
                    _registered = true;
                    await DortebexApp.Manager.Accounts.Login(_account.Email, _password);

                    HideLoading();
                    // The NewTask and ClearTask flags ask Android to start the host in a fresh
                    // task, clearing the sign-up screens beneath it.
                    LaunchActivity(typeof(ManagerHostController), ActivityFlags.NewTask, ActivityFlags.ClearTask);
                }

                catch (Exception ex)
                {
                    HideLoading();
                    // Any failure in Register or Login ends up here and the user stays on this
                    // screen to try again. If Login fails, the account has already been
                    // registered, so Done then only retries the login.
                    HandleException(ex, true);
                }                
            }
        }
    }
}
