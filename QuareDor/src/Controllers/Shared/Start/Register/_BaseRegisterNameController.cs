/*
 * Shared sign-up screen that asks for first name, surname and phone. PopulateFromExtras takes the
 * account and the password from the previous step; the password's key is named by each subclass.
 * SetUI shows Step out of 5 on the progress bar and wires the fields. The next button checks that
 * all three fields are filled, stores them trimmed in the account and calls the subclass's Next to
 * continue.
 */
using System;
using Android.OS;
using Android.Text;
using MelveDor.Client.v1.Model;
using DalraNix.Extensions;
using DalraNix.Widgets;

namespace QuareDor.Controllers.Shared.Start.Register
{
    /// <summary>
    /// The sign-up step that asks for the person's name and phone; each path goes on from Next.
    /// </summary>
    public abstract class _BaseRegisterNameController : _BaseRegisterController
    {
        /// <summary>
        /// Read from the incoming extras; Next_Clicked writes the name and phone into this object
        /// before Next, so subclasses receive the filled account.
        /// </summary>
        protected Account _account;
        protected string _password;
        EditTextWithIcon _txtFirstName, _txtLastName, _txtTelephone;

        /// <summary>
        /// This screen's position on the five-step progress bar.
        /// </summary>
        protected abstract int Step { get; }

        /// <summary>
        /// The extras key the previous step used for the password; it differs for each sign-up
        /// path.
        /// </summary>
        protected abstract string PasswordKey { get; }

        protected abstract void Next();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.View_Register_Name);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);
            _account = extras.GetDataObject<Account>(BUNDLEKEY_ACCOUNT);
            _password = extras.GetString(PasswordKey);
        }

        protected override void SetUI()
        {
            base.SetUI();
            SetTitle("Sign up");

            FindViewById<ProgressBarView>(Resource.Id.progress_bar_wrapper).SetProgress(Step, 5);

            _txtFirstName = FindEditTextWithIcon(Resource.Id.txtFirstName);
            _txtFirstName.Hint = "First name";
            _txtFirstName.InputType = InputTypes.ClassText | InputTypes.TextFlagCapWords;
            _txtFirstName.SetImage(Resource.Drawable.ic_account);

            _txtLastName = FindEditTextWithIcon(Resource.Id.txtLastName);
            _txtLastName.Hint = "Surname";
            _txtLastName.InputType = InputTypes.ClassText | InputTypes.TextFlagCapWords;
            _txtLastName.SetImage(Resource.Drawable.ic_account);

            _txtTelephone = FindEditTextWithIcon(Resource.Id.txtTelephone);
            _txtTelephone.Hint = "Phone number";
            _txtTelephone.InputType = InputTypes.ClassPhone;
            _txtTelephone.SetImage(Resource.Drawable.edit_text_icon_phone);

            FindTextView(Resource.Id.next_button).Click += Next_Clicked;
        }

        void Next_Clicked(object sender, EventArgs e)
        {
            // The names are checked before the phone, so one alert at a time names the first gap.
            // The phone is checked only for non-blank text, not for its format.
            if (string.IsNullOrWhiteSpace(_txtFirstName.Text) || string.IsNullOrWhiteSpace(_txtLastName.Text))
            {
                ShowAlert("Error", "Please enter your first name and surname.");
                return;
            }
            if (string.IsNullOrWhiteSpace(_txtTelephone.Text))
            {
                ShowAlert("Error", "Please enter your phone number.");
                return;
            }

            HideKeyboard();
            // Trimmed text is stored, so " Jo " is saved as "Jo".
            _account.FirstName = _txtFirstName.Text.Trim();
            _account.LastName = _txtLastName.Text.Trim();
            _account.Telephone = _txtTelephone.Text.Trim();
            // Reached only after all three fields have passed the checks.
            Next();
        }
    }
}
