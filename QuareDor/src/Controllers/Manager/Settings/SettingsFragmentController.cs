/*
 * Provides the manager's settings menu and the subscription screen. The fragment gives each of six
 * action buttons an integer tag, and one click handler dispatches on that tag to a GoTo method.
 * Each GoTo method fetches the data its target needs, hides the loading indicator, and launches
 * the activity with that data in a bundle, or reports the error. The company is loaded once in the
 * background when the UI is set up and is reused only by the Payments route.
 * SubscriptionController displays the subscription passed to it, and its cancel link requests a
 * token and opens the cancellation page with that token in the browser.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using TelraZo.Services;
using DalraNix.Extensions;

namespace QuareDor.Controllers.Manager.Settings
{
    public class SettingsFragmentController : _BaseManagerFragment
    {
        /// <summary>
        /// Tag values that ActionButton_OnClick compares against. Each must stay distinct, or a
        /// button would open the wrong screen.
        /// </summary>
        private const int BUTTON_PROFILE = 1;
        private const int BUTTON_ACCOUNT = 2;
        private const int BUTTON_SUBSCRIPTION = 3;
        private const int BUTTON_BOOKING = 4;
        private const int BUTTON_LOGO = 5;
        private const int BUTTON_PAYMENTS = 6;

        /// <summary>
        /// Cached by LoadCompanyAsync and read only by GoToPayments. It stays null until a load
        /// succeeds.
        /// </summary>
        private MelveDor.Client.v1.Model.Company _company;

        #region INIT
        public SettingsFragmentController() { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.settings, container, false);
        }

        protected override void SetUI()
        {
            base.SetUI();

            // Set Title
            this.SetTitle("Settings");

            // Profile button
            var btnProfile = this.FindActionButton(Resource.Id.btnProfile);
            btnProfile.SetContent("Profile", null);
            btnProfile.Click += ActionButton_OnClick;
            btnProfile.Tag = BUTTON_PROFILE;

            // Account Settings
            var btnAccount = this.FindActionButton(Resource.Id.btnAccount);
            btnAccount.SetContent("Account Settings", null);
            btnAccount.Click += ActionButton_OnClick;
            btnAccount.Tag = BUTTON_ACCOUNT;

            // Subscription
            var btnSubscription = this.FindActionButton(Resource.Id.btnSubscription);
            btnSubscription.SetContent("Subscription", null);
            btnSubscription.Click += ActionButton_OnClick;
            btnSubscription.Tag = BUTTON_SUBSCRIPTION;


            
            // Payments
            var btnPayments = this.FindActionButton(Resource.Id.btnPayments);
            btnPayments.SetContent("Payments", null);
            btnPayments.Click += ActionButton_OnClick;
            btnPayments.Tag = BUTTON_PAYMENTS;

            var btnBooking = this.FindActionButton(Resource.Id.btnBooking);
            btnBooking.SetContent("Booking Settings", null);
            btnBooking.Click += ActionButton_OnClick;
            btnBooking.Tag = BUTTON_BOOKING;

            var btnLogo = this.FindActionButton(Resource.Id.btnLogo);
            btnLogo.SetContent("Logo", null);
            btnLogo.Click += ActionButton_OnClick;
            btnLogo.Tag = BUTTON_LOGO;


            // Started without awaiting so SetUI returns at once. LoadCompanyAsync handles its own
            // errors, so the discarded task never faults.
            var discard = LoadCompanyAsync();
        }
        #endregion

        #region METHODS
        private void GoToProfile()
        {
            this.ShowLoading();
            var getAccountTask = DortebexApplication.Manager.Accounts.GetAsync();
            var getCompanyTask = DortebexApplication.Manager.Accounts.GetCompany();
            // Both requests run in parallel. Without options, ContinueWith runs whether the tasks
            // succeed or fail, and it uses the UI context because it hides the loader and starts
            // an activity.
            Task.WhenAll(getAccountTask, getCompanyTask)
                .ContinueWith((a) =>
                {
                    this.HideLoading();
                    // Result is read only once both tasks have no exception, because reading
                    // Result on a faulted task would throw inside the continuation.
                    if (getAccountTask.Exception == null && getCompanyTask.Exception == null)
                    {
                        var bundle = new Bundle();
                        bundle.PutDataObject("DortebexManagerAndroid.Controllers.Settings.ProfileController.Account", getAccountTask.Result);
                        bundle.PutDataObject("DortebexManagerAndroid.Controllers.Settings.ProfileController.Comapny", getCompanyTask.Result);
                        this.LaunchActivity(typeof(ProfileController), bundle);
                    }
                    else
                    {
                        // Only one error is reported: the account failure if there is one,
                        // otherwise the company failure.
                        if (getAccountTask.Exception != null)
                            this.HandleException(getAccountTask.Exception);
                        else if (getCompanyTask.Exception != null)
                            this.HandleException(getCompanyTask.Exception);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Shows the loader while the company is fetched with the "AdditionalOwners" argument. On
        /// failure the error is handled and _company keeps its previous value, which is null before
        /// the first successful load.
        /// </summary>
        private async Task LoadCompanyAsync()
        {
            try
            {
                this.ShowLoading();
                // The loader is shown inside the try, so a failure still reaches HideLoading in
                // the catch.
                _company = await DortebexApplication.Manager.Accounts.GetCompanyAsync("AdditionalOwners");
                this.HideLoading();
            }
            catch (Exception e)
            {
                this.HideLoading();
                this.HandleException(e);
            }
        }

        private void GoToAccount()
        {
            this.ShowLoading();
            var getAccountTask = DortebexApplication.Manager.Accounts.GetAsync();
            var getCompanyTask = DortebexApplication.Manager.Accounts.GetCompany();
            Task.WhenAll(getAccountTask, getCompanyTask)
                .ContinueWith((a) =>
                {
                    this.HideLoading();
                    if (getAccountTask.Exception == null && getCompanyTask.Exception == null)
                    {
                        var bundle = new Bundle();
                        bundle.PutDataObject("DortebexManagerAndroid.Controllers.Settings.AccountController.Account", getAccountTask.Result);
                        bundle.PutDataObject("DortebexManagerAndroid.Controllers.Settings.AccountController.Company", getCompanyTask.Result);
                        this.LaunchActivity(typeof(AccountSettingsController), bundle);
                    }
                    else
                    {
                        if (getAccountTask.Exception != null)
                            this.HandleException(getAccountTask.Exception);
                        else if (getCompanyTask.Exception != null)
                            this.HandleException(getCompanyTask.Exception);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void GoToSubscription()
        {
            this.ShowLoading();
            this.DortebexApplication.Manager.Accounts.GetSubscription()
                .ContinueWith((a) =>
                {
                    this.HideLoading();
                    // A faulted task's Exception is an AggregateException, and that aggregate is
                    // what gets passed to HandleException.
                    if (a.Exception != null)
                        this.HandleException(a.Exception);
                    else
                    {
                        var bundle = new Bundle();
                        bundle.PutDataObject(SubscriptionController.KEY_SUBSCRIPTION, a.Result);
                        this.LaunchActivity(typeof(SubscriptionController), bundle);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void GoToBookingSettings()
        {
            this.ShowLoading();
            this.DortebexApplication.Manager.Accounts.GetCompany()
                .ContinueWith((a) =>
                {
                    this.HideLoading();
                    if (a.Exception != null)
                        this.HandleException(a.Exception);
                    else
                    {
                        var bundle = new Bundle();
                        // The result is passed under this literal key, so the target activity must
                        // read it back under exactly this name.
                        bundle.PutDataObject("DortebexManagerAndroid.Controllers.Settings.BookingSettingsController.Company", a.Result);
                        this.LaunchActivity(typeof(BookingSettingsController), bundle);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void GoToLogo()
        {
            this.ShowLoading();
            this.DortebexApplication.Manager.Accounts.GetCompany()
                .ContinueWith((a) =>
                {
                    this.HideLoading();
                    if (a.Exception != null)
                        this.HandleException(a.Exception);
                    else
                    {
                        var bundle = new Bundle();
                        // The company is passed under the same key string that the booking
                        // settings route uses.
                        bundle.PutDataObject("DortebexManagerAndroid.Controllers.Settings.BookingSettingsController.Company", a.Result);
                        this.LaunchActivity(typeof(LogoController), bundle);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Opens the payouts menu if the company already accepts payments; otherwise the owner must
        /// first accept the terms. Uses the cached _company, loading it first if the load has not
        /// finished or has failed; nothing opens while it is still missing.
        /// </summary>
        private async void GoToPayments()
        {
            if (_company == null)
                await LoadCompanyAsync();
            if (_company == null)
                return;

            // A company that already accepts payments goes straight to the payouts menu. Any other
            // company enters the setup flow that continues through TermsOfServiceController and
            // BankDetailsController.
            if (_company.AcceptsPayments)
            {
                var bundle = new Bundle();
                bundle.PutDataObject("BUNDLEKEY_COMPANY", _company);
                this.LaunchActivity(typeof(Payments.PaymentsMenuController), bundle, Android.Content.ActivityFlags.NewTask);
            }
            else
            {
                var bundle = new Bundle();
                bundle.PutDataObject(Payments.TermsOfServiceController.BUNDLE_KEY_COMPANY, _company);
                this.LaunchActivity(typeof(Payments.TermsOfServiceController), bundle, Android.Content.ActivityFlags.NewTask);
            }
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Tag holds the integer set in SetUI and is cast back here. A tag that matches none of the
        /// constants does nothing.
        /// </summary>
        void ActionButton_OnClick(object sender, EventArgs e)
        {
            var button = (sender as DalraNix.Widgets.ActionButton);
            if ((int)button.Tag == BUTTON_PROFILE)
                this.GoToProfile();
            else if ((int)button.Tag == BUTTON_ACCOUNT)
                this.GoToAccount();
            else if ((int)button.Tag == BUTTON_SUBSCRIPTION)
                this.GoToSubscription();
            else if ((int)button.Tag == BUTTON_BOOKING)
                this.GoToBookingSettings();
            else if ((int)button.Tag == BUTTON_LOGO)
                this.GoToLogo();
            else if ((int)button.Tag == BUTTON_PAYMENTS)
                this.GoToPayments();
        }
        #endregion
    }


    /// <summary>
    /// StateAlwaysHidden keeps the soft keyboard closed when this screen opens.
    /// </summary>
    [Android.App.Activity(Label = "Subscription", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class SubscriptionController : _BaseManagerController
    {
        /// <summary>
        /// Extras key under which SettingsFragmentController.GoToSubscription passes the fetched
        /// subscription.
        /// </summary>
        public const string KEY_SUBSCRIPTION = "DortebexManagerAndroid.Controllers.Settings.SubscriptionController.Subscription";

        private TextView _btnSubscription;
        /// <summary>
        /// Stays null unless the extras contain KEY_SUBSCRIPTION, and in that case the placeholder
        /// texts remain on screen.
        /// </summary>
        private MelveDor.Client.v1.Model.Subscription _subscription = null;

        #region INIT
        public SubscriptionController() { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.subscription);

            // Setup the cancel subscription text view.
            _btnSubscription = this.FindViewById<TextView>(Resource.Id.btnSubscription);
            // Requests a fresh token and opens the cancellation page in the browser with the token
            // as a query parameter. A blank token opens nothing.
            _btnSubscription.Click += async (object sender, EventArgs e) =>
            {
                var token = await DortebexApp.Manager.Accounts.GenerateNewTokenAsync(1);
                if (!string.IsNullOrWhiteSpace(token))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(TelraZo.SharedAppSettings.Current.PLATFORM_CANCELLATION_URL + "?token=" + token);
                    Android.Content.Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                    this.StartActivity(intent);
                }
            };
        }

        protected override void SetUI()
        {
            base.SetUI();

            // Set Titile
            this.SetTitle("Subscription");

            // Set Texts
            var txtAccNumberHeader = this.FindTextView(Resource.Id.txtAccNumberHeader);
            txtAccNumberHeader.SetText("ACCOUNT NUMBER", TextView.BufferType.Normal);

            var txtAccNumberValue = this.FindTextView(Resource.Id.txtAccNumberValue);
            // Placeholders that LoadSubscription overwrites when a subscription was supplied.
            txtAccNumberValue.SetText("Unknown", TextView.BufferType.Normal);

            var txtAccTypeHeader = this.FindTextView(Resource.Id.txtAccTypeHeader);
            txtAccTypeHeader.SetText("SUBSCRIPTION TYPE", TextView.BufferType.Normal);

            var txtAccTypeValue = this.FindTextView(Resource.Id.txtAccTypeValue);
            txtAccTypeValue.SetText("Unknown", TextView.BufferType.Normal);

            var txtChangeSubscription = this.FindTextView(Resource.Id.txtChangeSubscription);
            txtChangeSubscription.SetText("You can see other subscription options and change your subscription on the BookFit website.", TextView.BufferType.Normal);

            // Load subscription
            this.LoadSubscription();
        }
        #endregion

        #region METHODS
        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);
            if (extras != null)
            {
                // The ContainsKey check leaves _subscription null rather than reading an entry
                // that is not there.
                if (extras.ContainsKey(KEY_SUBSCRIPTION))
                    _subscription = extras.GetDataObject<MelveDor.Client.v1.Model.Subscription>(KEY_SUBSCRIPTION);
            }
        }

        /// <summary>
        /// Finds the value views again and fills in the account number and type name. It does
        /// nothing when no subscription was passed in.
        /// </summary>
        private void LoadSubscription()
        {
            if (_subscription != null)
            {
                var txtAccNumberValue = this.FindTextView(Resource.Id.txtAccNumberValue);
                txtAccNumberValue.SetText(_subscription.AccountNumber, TextView.BufferType.Normal);
                var txtAccTypeValue = this.FindTextView(Resource.Id.txtAccTypeValue);
                txtAccTypeValue.SetText(_subscription.AccountTypeName, TextView.BufferType.Normal);
            }
        }

        #endregion

        #region EVENTS
        /// <summary>
        /// Follows the same token-then-browser steps as the cancel text view's click handler, and
        /// opens nothing when the token comes back blank.
        /// </summary>
        private async void OpenWebsite(object sender, EventArgs e)
        {
            var token = await DortebexApp.Manager.Accounts.GenerateNewTokenAsync(1);
            if (!string.IsNullOrWhiteSpace(token))
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(TelraZo.SharedAppSettings.Current.PLATFORM_CANCELLATION_URL + "?token=" + token);
                Android.Content.Intent intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                this.StartActivity(intent);
            }
        }
        #endregion
    }
}
