/*
 * Collects the account owner details needed to accept payments, for either an individual or a
 * business, and submits them. The PaymentAccountDetails and Company come from the launching
 * extras. Each form field is bound to a property of _details.Individual or _details.Business, and
 * each section registers its rules with its own validator. Two toggle buttons, told apart by their
 * Tag, switch which section is visible and set OwnerType, which IsValid uses to pick the
 * validator. Saving calls CreatePaymentOptionsAsync and, on success, restarts
 * ManagerHostController on a fresh task.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelraZo.UI.Validation;
using DalraNix.Controllers;
using DalraNix.Extensions;
using DalraNix.Widgets;
using QuareDor.Widget.Manager.Dialogs;
using System.Linq;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using TelraZo.UI;

namespace QuareDor.Controllers.Manager.Settings.Payments
{
    [Activity(Label = "Account Owner", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LegalEntityDetailsController : _BaseManagerController
    {
        /// <summary>
        /// Extras keys. A PaymentAccountDetails must be supplied under BUNDLEKEY_DETAILS, because
        /// both setup methods dereference its Individual and Business objects and their addresses.
        /// </summary>
        public const string BUNDLEKEY_DETAILS = "BUNDLEKEY_DETAILS";
        public const string BUNDLEKEY_COMPANY = "BUNDLEKEY_COMPANY";

        private Company _company;
        private PaymentAccountDetails _details;

        /// <summary>
        /// Each section has its own validator, so saving checks only the rules of the section that
        /// matches OwnerType and ignores the hidden section's empty fields.
        /// </summary>
        private ViewValidator _valIndividual;
        private ViewValidator _valBusiness;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both validators must exist before SetUI runs, since SetupIndividualUI and
            // SetupBusinessUI add rules to them.
            _valIndividual = new ViewValidator();
            _valBusiness = new ViewValidator();

            SetContentView(Resource.Layout.ManagerLegalEntityDetails);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            _details = extras.GetDataObject<PaymentAccountDetails>(BUNDLEKEY_DETAILS);

            _company = extras.GetDataObject<Company>(BUNDLEKEY_COMPANY);
        }

        protected override void SetUI()
        {
            base.SetUI();

            // The individual button starts styled as selected, but OwnerType is not set here.
            // Until a toggle is pressed, IsValid chooses the validator from the OwnerType that
            // arrived in the extras.
            var buttonIndividual = FindButton(Resource.Id.legalEntityType_individual);
            buttonIndividual.SetBackgroundResource(Resource.Drawable.button2_custom_selected);
            buttonIndividual.SetTextColor(Resources.GetColor(Resource.Color.white));
            buttonIndividual.Click += EntityType_Click;
            var buttonBusiness = FindButton(Resource.Id.legalEntityType_business);
            buttonBusiness.Click += EntityType_Click;

            // Both sections are bound and given rules up front, so switching back and forth keeps
            // whatever was typed in _details.
            SetupIndividualUI();
            SetupBusinessUI(_valBusiness);

            // Saving runs only when the active section passes validation; DoSaveAsync catches its
            // own errors.
            FindButton(Resource.Id.legalEntityBtn).Click += async (sender, e) =>
            {
                if (IsValid())
                    await DoSaveAsync();
            };
        }

        /// <summary>
        /// Both toggle buttons share this handler and the button's Tag decides the case. Tag "0"
        /// selects individual and "1" selects business; any other tag changes nothing. Each case
        /// restyles both buttons, swaps the visible section and records OwnerType.
        /// </summary>
        private void EntityType_Click(object sender, EventArgs e)
        {
            var button = sender as Button;
            var buttonIndividual = FindButton(Resource.Id.legalEntityType_individual);
            var buttonBusiness = FindButton(Resource.Id.legalEntityType_business);
            var individual = FindViewById(Resource.Id.individualUI);
            var business = FindViewById(Resource.Id.businessUI);
            switch ((string)button.Tag)
            {
                case "0":
                    {
                        buttonIndividual.SetBackgroundResource(Resource.Drawable.button2_custom_selected);
                        buttonIndividual.SetTextColor(Resources.GetColor(Resource.Color.white));
                        buttonBusiness.SetBackgroundColor(Resources.GetColor(Resource.Color.colorPrimaryGreen));
                        buttonBusiness.SetTextColor(Resources.GetColor(Resource.Color.gray));

                        individual.Visibility = ViewStates.Visible;
                        business.Visibility = ViewStates.Gone;

                        _details.OwnerType = OwnerTypes.Individual;
                        break;
                    }
                case "1":
                    {
                        // The business button uses the right-hand variant of the selected
                        // background, while the individual button uses the plain one.
                        buttonBusiness.SetBackgroundResource(Resource.Drawable.button2_custom_selected_right);
                        buttonBusiness.SetTextColor(Resources.GetColor(Resource.Color.white));
                        buttonIndividual.SetBackgroundColor(Resources.GetColor(Resource.Color.colorPrimaryGreen));
                        buttonIndividual.SetTextColor(Resources.GetColor(Resource.Color.gray));

                        individual.Visibility = ViewStates.Gone;
                        business.Visibility = ViewStates.Visible;

                        _details.OwnerType = OwnerTypes.Business;
                        break;
                    }
                default:
                    break;
            }
        }

        #region UI Setups
        /// <summary>
        /// Binds the business section's fields and registers a required rule for each on the given
        /// validator, which SetUI passes as _valBusiness. The company name and tax ID bind to
        /// _details.Business and the business address to Business.Address. The representative's
        /// name and birth date bind to Business, and their home address to
        /// Business.IndividualAddress.
        /// </summary>
        private void SetupBusinessUI(ViewValidator validator)
        {
            var editLegalBusinessName = FindEditTextWithIcon(Resource.Id.editLegalBusinessName);
            editLegalBusinessName.Hint = "Legal Business Name";
            editLegalBusinessName.SetImage(Resource.Drawable.ic_account_circle);
            editLegalBusinessName.BindToProperty(_details.Business, "LegalBusinessName");
            validator.IsRequired(editLegalBusinessName, "Please enter the legal name of the business");

            var editBusinessTaxId = FindEditTextWithIcon(Resource.Id.editBusinessTaxId);
            editBusinessTaxId.Hint = "Company Number / Tax ID";
            editBusinessTaxId.SetImage(Resource.Drawable.ic_account_circle);
            editBusinessTaxId.BindToProperty(_details.Business, "BusinessTaxId");
            validator.IsRequired(editBusinessTaxId, "Please enter the company number of tax ID");

            var editBusinessAddress1 = FindEditTextWithIcon(Resource.Id.editBusinessAddress1);
            editBusinessAddress1.Hint = "First line of address";
            editBusinessAddress1.SetImage(Resource.Drawable.ic_account_circle);
            editBusinessAddress1.BindToProperty(_details.Business.Address, "Address1");
            validator.IsRequired(editBusinessAddress1, "Please enter the first line of the business address");

            var editBusinessCity = FindEditTextWithIcon(Resource.Id.editBusinessCity);
            editBusinessCity.Hint = "City or Town";
            editBusinessCity.SetImage(Resource.Drawable.ic_account_circle);
            editBusinessCity.BindToProperty(_details.Business.Address, "City");
            validator.IsRequired(editBusinessCity, "Please enter the busines city or town");

            var editBusinessPostcode = FindEditTextWithIcon(Resource.Id.editBusinessPostcode);
            editBusinessPostcode.Hint = "Postcode";
            editBusinessPostcode.SetImage(Resource.Drawable.ic_account_circle);
            editBusinessPostcode.BindToProperty(_details.Business.Address, "Postcode");
            validator.IsRequired(editBusinessPostcode, "Please enter the business postcode");

            var editBusinessFirstname = FindEditTextWithIcon(Resource.Id.editBusinessFirstname);
            editBusinessFirstname.Hint = "Firstname";
            editBusinessFirstname.SetImage(Resource.Drawable.ic_account_circle);
            editBusinessFirstname.BindToProperty(_details.Business, "Firstname");
            validator.IsRequired(editBusinessFirstname, "Please enter your first name");

            var editBusinessLastname = FindEditTextWithIcon(Resource.Id.editBusinessLastname);
            editBusinessLastname.Hint = "Lastname";
            editBusinessLastname.SetImage(Resource.Drawable.ic_account_circle);
            editBusinessLastname.BindToProperty(_details.Business, "Lastname");
            validator.IsRequired(editBusinessLastname, "Please enter your last name");

            var pickerBusinessDoB = FindPickerTextViewWithIcon(Resource.Id.pickerBusinessDoB);
            pickerBusinessDoB.SetImage(Resource.Drawable.ic_calendar);
            pickerBusinessDoB.SetLabel("Date of Birth");
            // The dialog opens on today's date with the time hidden. Confirming writes the chosen
            // date to the picker label as the date string followed by the year. BindToProperty
            // links the dialog value to DateOfBirth.
            var dialogBusinessDoB = new DateTimePickerDialog(this, DateTime.Today);
            dialogBusinessDoB.ShowTime = false;
            dialogBusinessDoB.OnConfirm += (sender, e) =>
            {
                pickerBusinessDoB.SetText(Strings.GetDateString(e.Value, false) + " " + e.Value.Year);
            };
            dialogBusinessDoB.BindToProperty(_details.Business, "DateOfBirth");
            validator.IsRequired(dialogBusinessDoB, "Please enter your date of birth");
            // The age limit is today minus 18 years, computed once when the form is set up, not
            // when the user saves.
            validator.IsLessThan(dialogBusinessDoB, DateTime.Today.AddYears(-18), "You must be older than 18");
            pickerBusinessDoB.Click += (sender, e) =>
            {
                // Uses a fragment tag different from the individual dialog's, so the two date
                // dialogs are told apart.
                dialogBusinessDoB.Show(SupportFragmentManager, "BusinessDoB");
            };

            var editBusinessRepAddress1 = FindEditTextWithIcon(Resource.Id.editBusinessRepAddress1);
            editBusinessRepAddress1.Hint = "First line of address";
            editBusinessRepAddress1.SetImage(Resource.Drawable.ic_account_circle);
            editBusinessRepAddress1.BindToProperty(_details.Business.IndividualAddress, "Address1");
            validator.IsRequired(editBusinessRepAddress1, "Please enter the first line of your address");

            var editBusinessRepCity = FindEditTextWithIcon(Resource.Id.editBusinessRepCity);
            editBusinessRepCity.Hint = "City or Town";
            editBusinessRepCity.SetImage(Resource.Drawable.ic_account_circle);
            editBusinessRepCity.BindToProperty(_details.Business.IndividualAddress, "City");
            validator.IsRequired(editBusinessRepCity, "Please enter your city or town");

            var editBusinessRepPostcode = FindEditTextWithIcon(Resource.Id.editBusinessRepPostcode);
            editBusinessRepPostcode.Hint = "Postcode";
            editBusinessRepPostcode.SetImage(Resource.Drawable.ic_account_circle);
            editBusinessRepPostcode.BindToProperty(_details.Business.IndividualAddress, "Postcode");
            validator.IsRequired(editBusinessRepPostcode, "Please enter your postcode");
        }

        /// <summary>
        /// Binds the individual section's fields to _details.Individual and its Address in the same
        /// pattern. Rules are added directly to _valIndividual.
        /// </summary>
        private void SetupIndividualUI()
        {
            var editIndividualFirstname = FindEditTextWithIcon(Resource.Id.editIndividualFirstname);
            editIndividualFirstname.Hint = "Firstname";
            editIndividualFirstname.SetImage(Resource.Drawable.ic_account_circle);
            editIndividualFirstname.BindToProperty(_details.Individual, "Firstname");
            _valIndividual.IsRequired(editIndividualFirstname, "Please enter your first name");

            var editIndividualLastname = FindEditTextWithIcon(Resource.Id.editIndividualLastname);
            editIndividualLastname.Hint = "Lastname";
            editIndividualLastname.SetImage(Resource.Drawable.ic_account_circle);
            editIndividualLastname.BindToProperty(_details.Individual, "Lastname");
            _valIndividual.IsRequired(editIndividualLastname, "Please enter your last name");

            var pickerIndividualDoB = FindPickerTextViewWithIcon(Resource.Id.pickerIndividualDoB);
            pickerIndividualDoB.SetImage(Resource.Drawable.ic_calendar);
            pickerIndividualDoB.SetLabel("Date of Birth");
            var dialogIndividualDoB = new DateTimePickerDialog(this, DateTime.Today);
            dialogIndividualDoB.ShowTime = false;
            dialogIndividualDoB.OnConfirm += (sender, e) =>
            {
                pickerIndividualDoB.SetText(Strings.GetDateString(e.Value, false) + " " + e.Value.Year);
            };
            dialogIndividualDoB.BindToProperty(_details.Individual, "DateOfBirth");
            _valIndividual.IsRequired(dialogIndividualDoB, "Please enter your date of birth");
            _valIndividual.IsLessThan(dialogIndividualDoB, DateTime.Today.AddYears(-18), "You must be older than 18");
            pickerIndividualDoB.Click += (sender, e) =>
            {
                dialogIndividualDoB.Show(SupportFragmentManager, "dialogDoB");
            };

            var editIndividualAddress1 = FindEditTextWithIcon(Resource.Id.editIndividualAddress1);
            editIndividualAddress1.Hint = "First line of address";
            editIndividualAddress1.SetImage(Resource.Drawable.ic_account_circle);
            editIndividualAddress1.BindToProperty(_details.Individual.Address, "Address1");
            _valIndividual.IsRequired(editIndividualAddress1, "Please enter the first line of your address");

            var editIndividualCity = FindEditTextWithIcon(Resource.Id.editIndividualCity);
            editIndividualCity.Hint = "City or Town";
            editIndividualCity.SetImage(Resource.Drawable.ic_account_circle);
            editIndividualCity.BindToProperty(_details.Individual.Address, "City");
            _valIndividual.IsRequired(editIndividualCity, "Please enter your city or town");

            var editIndividualPostcode = FindEditTextWithIcon(Resource.Id.editIndividualPostcode);
            editIndividualPostcode.Hint = "Postcode";
            editIndividualPostcode.SetImage(Resource.Drawable.ic_account_circle);
            editIndividualPostcode.BindToProperty(_details.Individual.Address, "Postcode");
            _valIndividual.IsRequired(editIndividualPostcode, "Please enter your postcode");
        }
        #endregion

        private bool IsValid()
        {
            // Any OwnerType other than Individual is checked with the business rules.
            var validator = _details.OwnerType == OwnerTypes.Individual ? _valIndividual : _valBusiness;
            var validationErrors = validator.Validate();
            if (validationErrors.Count > 0)
            {
                // Only the first error returned is shown, even when several fields fail.
                ShowAlert("Error", validationErrors.First().Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The loading indicator is hidden on both the success and the exception path. If
        /// CreatePaymentOptionsAsync returns false, loading just ends with no message. On success,
        /// the alert's callback launches the host with ClearTask and NewTask, which drops this
        /// screen and the earlier ones from the back stack. The LaunchFragment extra asks the host
        /// for its settings fragment.
        /// </summary>
        private async Task DoSaveAsync()
        {
            try
            {
                this.ShowLoading();
                var created = await DortebexApp.Manager.Accounts.CreatePaymentOptionsAsync(_details);
                this.HideLoading();
                if (created)
                {
                    ShowAlert("Complete", "Your account has now been setup to accept payments", (d) =>
                    {
                        var bundle = new Bundle();
                        bundle.PutString("QuareDor.Controllers.Manager.ManagerHostController.LaunchFragment", "QuareDor.Controllers.Manager.ManagerHostController.Settings");
                        LaunchActivity(typeof(ManagerHostController), bundle, new ActivityFlags[] { ActivityFlags.ClearTask, ActivityFlags.NewTask });
                    });
                }
            }
            catch (Exception ex)
            {
                this.HideLoading();
                this.HandleException(ex);
            }
        }
    }
}
