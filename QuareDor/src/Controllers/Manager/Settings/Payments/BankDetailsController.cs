/*
 * Collects the bank account for payouts. It loads the currencies and countries, defaults to the
 * "GB" country and "GBP" currency, and builds a picker dialog for each. The account and routing
 * fields follow the chosen country's bank format. On Next it checks the input against that format,
 * tokenises the account, and passes the token, country and currency, together with the company it
 * received, to LegalEntityDetailsController. LoadDataAsync writes into the picker and input views,
 * so those views must already have been found by SetUI.
 */
using Android.OS;
using TelraZo;
using DalraNix.Extensions;
using QuareDor.Widget.Manager.Dialogs;
using QuareDor.Controllers.Manager.Settings.Payments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace QuareDor.Controllers.Manager.Settings.Payments
{
    [Android.App.Activity(Label = "Bank Account", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class BankDetailsController : _BaseManagerController
    {
        #region CONSTANTS   
        /// <summary>
        /// Extras key under which the company is received and passed on to the next screen.
        /// </summary>
        public const string BUNDLEKEY_COMPANY = "BUNDLEKEY_COMPANY";
        #endregion

        #region FIELDS
        private DalraNix.Widgets.PickerTextViewWithIcon _currencyPicker, _countryPicker;
        private TextPickerDialog _currencyDialog, _countryDialog;
        private DalraNix.Widgets.EditTextWithIcon _accountNumber, _sortCode;
        private IEnumerable<MelveDor.Client.v1.Model.Currency> _currencies;
        private IEnumerable<MelveDor.Client.v1.Model.Country> _countries;
        private MelveDor.Client.v1.Model.Company _company;
        private MelveDor.Client.v1.Model.Currency _currency;
        private MelveDor.Client.v1.Model.Country _country;
        /// <summary>
        /// Replaced by a fresh instance on each save, so the placeholder created in OnCreate never
        /// reaches the next screen.
        /// </summary>
        private MelveDor.Client.v1.Model.Payments.PaymentAccountDetails _details;
        #endregion

        #region INIT
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _details = new MelveDor.Client.v1.Model.Payments.PaymentAccountDetails();
            SetContentView(Resource.Layout.bankDetails);

            // Loading is not awaited, so OnCreate returns at once. LoadDataAsync catches its own
            // exceptions, so the empty continuation only waits for completion on the UI context.
            this.LoadDataAsync().ContinueWith(a => { }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);
            // The company is not used on this screen; DoSaveAsync only forwards it.
            _company = extras.GetDataObject<MelveDor.Client.v1.Model.Company>(BUNDLEKEY_COMPANY);
        }
        protected override void SetUI()
        {
            _currencyPicker = this.FindPickerTextViewWithIcon(Resource.Id.currencyPicker);
            _currencyPicker.SetContent("Currency", "", Resource.Drawable.icon_currency);
            _currencyPicker.Click += (object sender, EventArgs e) =>
            {
                // The pickers rely on LoadDataAsync having built the dialogs; a tap before loading
                // finishes, or after it failed, does nothing.
                _currencyDialog?.Show(SupportFragmentManager, "dialogFromPicker");
            };

            _countryPicker = this.FindPickerTextViewWithIcon(Resource.Id.countryPicker);
            _countryPicker.SetContent("Country", "", Resource.Drawable.icon_globe);
            _countryPicker.Click += (object sender, EventArgs e) =>
            {
                _countryDialog?.Show(SupportFragmentManager, "dialogFromPicker");
            };

            _accountNumber = this.FindEditTextWithIcon(Resource.Id.payoutAccountNumberInput);
            _accountNumber.Hint = "Bank Account Number";
            _accountNumber.SetImage(Resource.Drawable.icon_bank_account);
            // Plain text input with capitalised characters, so the field takes letters as well as
            // digits and upper-cases them as they are typed.
            _accountNumber.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextFlagCapCharacters;

            _sortCode = this.FindEditTextWithIcon(Resource.Id.payoutSortCodeInput);
            _sortCode.Hint = "Sort Code";
            // Input type is left as the layout defines it; the hint and visibility change later
            // with the selected country.
            _sortCode.SetImage(Resource.Drawable.icon_bank_account);

            var btnNext = this.FindButton(Resource.Id.btnNext);
            btnNext.Click += async (object sender, EventArgs e) =>
            {
                // The checks need the country's format, so a failed load is tried again first.
                if (_country == null)
                    await LoadDataAsync();
                // IsValid dereferences _country, so the null check must come first. If loading
                // fails again, the tap ends silently after the error is shown.
                if (_country != null && this.IsValid())
                {
                    await DoSaveAsync();
                }
            };
        }

        /// <summary>
        /// Checks the fields against the selected country's format and stops at the first failure
        /// with an alert. The account number is always checked; the routing number is checked only
        /// when the country requires one. Regex.IsMatch finds a match anywhere in the text unless
        /// the country's pattern is anchored.
        /// </summary>
        private bool IsValid()
        {
            if (String.IsNullOrWhiteSpace(_accountNumber.Text))
            {
                this.ShowAlert("Error", $"{_country.BankAccountFormat.AccountNumberLabel} is required");
                return false;
            }
            else if (!new Regex(_country.BankAccountFormat.AccountNumberRegex).IsMatch(_accountNumber.Text))
            {
                // The label goes into {1} and the example into {0}, giving a message such as
                // "<label> must match the format '<example>'".
                this.ShowAlert("Error", String.Format("{1} must match the format '{0}'", _country.BankAccountFormat.AccountNumberExample, _country.BankAccountFormat.AccountNumberLabel));
                return false;
            }

            // When the country needs no routing number, anything typed in the hidden sort code
            // field is not checked here.
            if (_country.BankAccountFormat.RoutingNumberRequired)
            {
                if (String.IsNullOrWhiteSpace(_sortCode.Text))
                {
                    this.ShowAlert("Error", $"{_country.BankAccountFormat.RoutingNumberLabel} is required");
                    return false;
                }
                else if (!new Regex(_country.BankAccountFormat.RoutingNumberRegex).IsMatch(_sortCode.Text))
                {
                    this.ShowAlert("Error", String.Format("{1} must match the format '{0}'", _country.BankAccountFormat.RoutingNumberExample, _country.BankAccountFormat.RoutingNumberLabel));
                    return false;
                }
            }
            return true;
        }

        private async Task LoadDataAsync()
        {
            this.ShowLoading(-1);
            try
            {
                var currenciesTask = this.DortebexApp.Manager.Accounts.GetCurrencies();
                var countriesTask = this.DortebexApp.Manager.Accounts.GetCountries();
                // Both requests run at once. Reading Result afterwards does not block, because
                // WhenAll has completed, or has thrown if either request failed.
                await Task.WhenAll(currenciesTask, countriesTask);
                _countries = countriesTask.Result;
                _currencies = currenciesTask.Result;

                // First throws if either code is absent. The catch below then reports the error,
                // and the dialogs are not built.
                _country = _countries.First(x => x.Code.Equals("GB"));
                _currency = _currencies.First(x => x.Code.Equals("GBP"));

                // Currency Dialog
                _currencyDialog = new TextPickerDialog(this, _currencies.Select(x => $"{x.Code} ({x.Symbol})").ToArray(), $"{_currency.Code} ({_currency.Symbol})");
                _currencyDialog.Title = "Select a currency";
                _currencyDialog.OnConfirm += (object sender, TextPickerDialogEventArgs e) =>
                {
                    // The index refers to the list the dialog was built from, which used the same
                    // enumeration order, so e.Index selects the matching currency.
                    _currency = _currencies.ToArray()[e.Index];
                    _currencyPicker.SetText($"{_currency.Code} ({_currency.Symbol})");
                };
                _currencyPicker.SetText($"{_currency.Code} ({_currency.Symbol})");

                // Country dialog
                _countryDialog = new TextPickerDialog(this, _countries.Select(x => x.Name).ToArray(), _country.Name);
                _countryDialog.Title = "Select a country";
                _countryDialog.OnConfirm += (object sender, TextPickerDialogEventArgs e) =>
                {
                    _country = _countries.ToArray()[e.Index];
                    _countryPicker.SetText(_country.Name);
                    // Changing the country updates the hints and can show or hide the sort code
                    // field. The chosen currency is kept as it is.
                    this.SetAccountLabels();
                };

                // Picker defaults
                _countryPicker.SetText(_country.Name);

                this.SetAccountLabels();

                this.HideLoading();
            }
            catch (Exception ex)
            {
                this.HideLoading();
                // The error is reported to the user, and _country may stay null, which makes the
                // Next button retry loading.
                this.HandleException(ex, true);
            }
        }

        private void SetAccountLabels()
        {
            _accountNumber.Hint = _country.BankAccountFormat.AccountNumberLabel;
            _sortCode.Hint = _country.BankAccountFormat.RoutingNumberLabel;
            // Gone, rather than Invisible, removes the sort code field from the layout when the
            // country has no routing number.
            _sortCode.Visibility = _country.BankAccountFormat.RoutingNumberRequired ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        #endregion

        #region METHODS
        /// <summary>
        /// Whitespace-only fields are sent as null, and other values are trimmed before tokenising.
        /// The raw account details go only into the tokenise call; the next screen receives the
        /// token, country code and currency code.
        /// </summary>
        private async Task DoSaveAsync()
        {
            this.ShowLoading(-1);
            try
            {
                var accountNumber = String.IsNullOrWhiteSpace(_accountNumber.Text) ? null : _accountNumber.Text.Trim();
                var routingNumber = String.IsNullOrWhiteSpace(_sortCode.Text) ? null : _sortCode.Text.Trim();
                var token = await DortebexApp.Stripe.TokeniseBankAccountAsync(accountNumber, routingNumber, _currency.Code, _country.Code);
                // The loading indicator is hidden once the token arrives and before the next
                // screen is launched. Any failure, including in tokenising, goes to the catch
                // instead.
                this.HideLoading();

                _details = new MelveDor.Client.v1.Model.Payments.PaymentAccountDetails();
                _details.PayoutAccount.Token = token;
                _details.PayoutAccount.Country = _country.Code;
                _details.PayoutAccount.Currency = _currency.Code;

                var bundle = new Bundle();
                // Stored under a literal key that the next screen has to read back under the same
                // name.
                bundle.PutDataObject("BUNDLEKEY_DETAILS", _details);
                bundle.PutDataObject(BUNDLEKEY_COMPANY, _company);
                this.LaunchActivity(typeof(LegalEntityDetailsController), bundle);
            }
            catch (Exception e)
            {
                this.HideLoading();
                this.HandleException(e, true);
            }
        }
        #endregion
    }

}
