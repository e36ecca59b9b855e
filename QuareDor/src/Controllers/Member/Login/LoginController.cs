/*
 * Collects an e-mail and password, signs in through the customer accounts service, and replaces
 * the whole task with the manager host when the signed-in account has a company, or with the
 * customer host otherwise. SetUI finds both fields and wires three buttons. The forgot-password
 * button reuses the e-mail field to ask for a new password. The sign-up button opens the
 * account-type choice.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using DalraNix.Widgets;
using QuareDor.Controllers.Customer;
using QuareDor.Controllers.Manager;
using QuareDor.Controllers.Shared;
using QuareDor.Controllers.Shared.Start.Register;

namespace QuareDor.Controllers.Member.Login
{
    /// <summary>
    /// Signs in with e-mail and password and opens the manager's or the member's home; also sends
    /// a new password and leads to sign-up.
    /// </summary>
    [Activity(Label = "Log in", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class LoginController : _SharedBaseController
    {
        /// <summary>
        /// Set in SetUI, which is also where the handlers that read them are attached.
        /// </summary>
        EditTextWithIcon _txtEmail, _txtPassword;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.View_Login);
        }

        protected override void SetUI()
        {
            base.SetUI();

            _txtEmail = FindEditTextWithIcon(Resource.Id.txtEmail);
            _txtEmail.Hint = "Email address";
            _txtEmail.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
            _txtEmail.SetImage(Resource.Drawable.icon_email);

            _txtPassword = FindEditTextWithIcon(Resource.Id.txtPassword);
            _txtPassword.Hint = "Password";
            // ClassText with the password variation masks the typed characters.
            _txtPassword.InputType = InputTypes.TextVariationPassword | InputTypes.ClassText;
            _txtPassword.SetImage(Resource.Drawable.lock_icon);

            FindButton(Resource.Id.btnLogin).Click += Login_Clicked;
            FindTextView(Resource.Id.btnForgotPassword).Click += ForgotPassword_Clicked;
            FindButton(Resource.Id.btnSignUp).Click += (sender, e) => LaunchActivity(typeof(RegisterAccountTypeController));
        }

        async void Login_Clicked(object sender, EventArgs e)
        {
            // The e-mail must contain a non-blank character, but the password is only checked for
            // emptiness. A password made only of spaces is therefore sent as typed.
            if (string.IsNullOrWhiteSpace(_txtEmail.Text) || string.IsNullOrEmpty(_txtPassword.Text))
            {
                ShowAlert("Error", "Please enter your email address and password.");
                return;
            }

            HideKeyboard();
            ShowLoading("Logging in...");
            try
            {
                var accounts = DortebexApp.Customer.Accounts;
                // The e-mail is trimmed but the password is passed unchanged, so any spaces in a
                // password are kept.
                await accounts.Login(_txtEmail.Text.Trim(), _txtPassword.Text);
                // Loading is hidden here before navigating and again in the catch, so the
                // indicator closes on both paths.
                HideLoading();
                // HasCompany is read only after the awaited login has finished. ClearTask with
                // NewTask drops the log-in screen from the back stack, so Back cannot return to
                // it.
                LaunchActivity(accounts.HasCompany ? typeof(ManagerHostController) : typeof(CustomerHostController), ActivityFlags.ClearTask | ActivityFlags.NewTask);
            }
            catch (Exception ex)
            {
                HideLoading();
                // Passing false keeps a 401 from the failed sign-in away from the base's
                // sign-out-and-restart path, so it shows as an ordinary error alert instead.
                HandleException(ex, false);
            }
        }

        async void ForgotPassword_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_txtEmail.Text))
            {
                ShowAlert("Error", "Please enter your email address first.");
                return;
            }

            ShowLoading();
            try
            {
                // A false result is a normal answer meaning no account matched; only a failure of
                // the call itself reaches the catch.
                var sent = await DortebexApp.Customer.Accounts.ResetPassword(_txtEmail.Text.Trim());
                HideLoading();
                if (sent)
                    ShowAlert("Password sent", "A new password is on its way to your email address.");
                else
                    ShowAlert("Error", "No account uses that email address.");
            }
            catch (Exception ex)
            {
                HideLoading();
                HandleException(ex, false);
            }
        }
    }
}
