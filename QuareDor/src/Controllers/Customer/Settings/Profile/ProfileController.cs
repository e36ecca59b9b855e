/*
 * Shows and edits the signed-in customer's account details. OnCreate starts LoadProfile, which
 * awaits the account from the service and writes it into the four fields that SetUI looks up, so
 * those fields must be assigned by the time the reply arrives. Save_Clicked checks the names and
 * e-mail, sends the trimmed values and closes the screen on success. Errors in either path go to
 * HandleException after the spinner is hidden.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using DalraNix.Widgets;
using Dortebex.UI.Pages.Customer.Settings.Privacy;

namespace QuareDor.Controllers.Customer.Settings.Profile
{
    /// <summary>
    /// The member's name, e-mail and phone, with the ways to change the password and the privacy
    /// settings.
    /// </summary>
    [Activity(Label = "Profile", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProfileController : _BaseCustomerController
    {
        EditTextWithIcon _firstName, _lastName, _email, _telephone;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.customer_profile);
            LoadProfile();
        }

        protected override void SetUI()
        {
            base.SetUI();
            SetTitle("Profile");

            // CapWords asks the keyboard to capitalise each word of the names; the e-mail and
            // phone fields get the email-address and phone input classes.
            _firstName = Field(Resource.Id.profile_firstname, "First name", InputTypes.ClassText | InputTypes.TextFlagCapWords);
            _lastName = Field(Resource.Id.profile_lastname, "Surname", InputTypes.ClassText | InputTypes.TextFlagCapWords);
            _email = Field(Resource.Id.profile_email, "Email address", InputTypes.ClassText | InputTypes.TextVariationEmailAddress);
            _telephone = Field(Resource.Id.profile_telephone, "Phone number", InputTypes.ClassPhone);

            FindButton(Resource.Id.profile_save).Click += Save_Clicked;

            var changePassword = FindActionButton(Resource.Id.profile_change_password);
            changePassword.SetContent("Change Password", Resource.Drawable.key);
            changePassword.Click += (sender, e) => LaunchActivity(typeof(ChangePasswordController));

            var privacy = FindActionButton(Resource.Id.profile_privacy);
            privacy.SetContent("Privacy Settings", Resource.Drawable.lock_icon);
            privacy.Click += (sender, e) =>
            {
                var extras = new Bundle();
                // The privacy screen is a generic content page, told which page type to show by
                // its assembly-qualified name and given its title as a second string extra.
                extras.PutString(ContentPageController.CONTENT_PAGE_TYPE, typeof(CustomerPrivacySettingsPage).AssemblyQualifiedName);
                extras.PutString("ContentPageTitle", "Privacy Settings");
                LaunchActivity(typeof(ContentPageController), extras);
            };
        }

        /// <summary>
        /// Looks up the field by id, sets its hint and input type, and returns it for the caller to
        /// keep.
        /// </summary>
        EditTextWithIcon Field(int id, string hint, InputTypes inputType)
        {
            var field = FindEditTextWithIcon(id);
            field.Hint = hint;
            field.InputType = inputType;
            return field;
        }

        /// <summary>
        /// It is async void so OnCreate can start it without awaiting, and the try block here is
        /// the only place its failure is caught.
        /// </summary>
        async void LoadProfile()
        {
            ShowLoading();
            try
            {
                var account = await DortebexApp.Customer.Accounts.GetAsync();
                HideLoading();
                _firstName.Text = account.FirstName;
                _lastName.Text = account.LastName;
                _email.Text = account.Email;
                _telephone.Text = account.Telephone;
            }
            catch (Exception ex)
            {
                HideLoading();
                HandleException(ex);
            }
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            // The e-mail check only looks for an @, with null read as empty: "a@" passes and
            // "name.example" fails. The phone may be blank.
            if (string.IsNullOrWhiteSpace(_firstName.Text) || string.IsNullOrWhiteSpace(_lastName.Text) || !(_email.Text ?? "").Contains("@"))
            {
                ShowAlert("Error", "Please enter your name and a valid email address.");
                return;
            }

            HideKeyboard();
            ShowLoading("Saving your profile");
            try
            {
                // Names and e-mail are non-null after the check above, so they are trimmed
                // directly; the phone may be null and then stays null.
                await DortebexApp.Customer.Accounts.UpdateProfile(_firstName.Text.Trim(), _lastName.Text.Trim(), _email.Text.Trim(), _telephone.Text?.Trim());
                HideLoading();
                Finish();
            }
            catch (Exception ex)
            {
                HideLoading();
                HandleException(ex);
            }
        }
    }
}
