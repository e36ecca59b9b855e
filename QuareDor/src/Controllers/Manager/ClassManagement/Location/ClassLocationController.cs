/*
 * Lets a manager choose where a class takes place: either a typed place name marked offline, or
 * hosting online through the company's provider. The LocationResult arrives in the launching
 * intent's extras. LoadDataAsync fills in the company's first provider when the result has none
 * and sets the switch and text field from it. The save button returns the edited result to the
 * caller under KEY_LOCATION_RESULT. When no provider exists, the setup button creates one and runs
 * a browser sign-in whose redirect comes back through WebAuthenticationCallbackActivity.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using static DalraNix.Extensions.BundleExtensions;
using TelraZo;
using DalraNix.Extensions;
using DalraNix.Widgets;
using Android.Text;
using TelraZo.Services.Api.Locations;
using System.Linq;

namespace QuareDor.Controllers.Manager.ClassManagement.Location
{
    [Activity(Label = "Location", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class ClassLocationController : _BaseManagerController
    {
        public const string KEY_LOCATION_RESULT = "DortebexManagerAndroid.Controllers.ClassManagement.ClassLocationController.KeyLocationResult";
        /// <summary>
        /// Request code checked in OnActivityResult; an Ok result reloads the data and switches
        /// online hosting on.
        /// </summary>
        public const int RESULT_PROVIDER_AUTHENTICATED = 1;

        private LocationResult _location;
        private Provider _provider;

        private EditTextWithIcon _txtLocation;
        private Switch _swOnline;
        private ActionButton _zoomSetup;
        private TextView _textHostOnline;

        /// <summary>
        /// LoadDataAsync dereferences _location, so it relies on PopulateFromExtras having found
        /// KEY_LOCATION_RESULT in the extras.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.screen_manager_location);
            await LoadDataAsync(_location);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);
            if (extras != null && extras.ContainsKey(KEY_LOCATION_RESULT))
                _location = extras.GetDataObject<LocationResult>(KEY_LOCATION_RESULT);
        }

        protected override void SetUI()
        {
            base.SetUI();
            SetTitle("Select a location");
            _textHostOnline = FindTextView(Resource.Id.textView);
            _textHostOnline.SetText("Host online");
            _swOnline = FindSwitch(Resource.Id.swOnline);
            // Set before the handler is attached, so this assignment does not run
            // _swOnline_CheckedChange, which reads _location.
            _swOnline.Checked = false;
            _swOnline.CheckedChange += _swOnline_CheckedChange;
            _txtLocation = FindEditTextWithIcon(Resource.Id.txtLocation);
            _txtLocation.Hint = "Location name or place";
            _txtLocation.SetImage(Resource.Mipmap.icon_nav_location);
            _txtLocation.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences;
            _zoomSetup = FindActionButton(Resource.Id.zoomSetup);
            _zoomSetup.SetImage(Resource.Drawable.zoom_icon);
            _zoomSetup.SetText("Setup Zoom");
            _zoomSetup.Click += _zoomSetup_Click;
            Button saveButton = FindButton(Resource.Id.saveButton);
            saveButton.Click += OnClick_SetLocation;
        }

        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == RESULT_PROVIDER_AUTHENTICATED)
            {
                if (resultCode == Result.Ok)
                {
                    await LoadDataAsync(_location);
                    _swOnline.Checked = true;
                }
            }
        }

        private async void _zoomSetup_Click(object sender, EventArgs e)
        {
            // Cancelling the browser flow throws TaskCanceledException, which turns online hosting
            // back off; any other failure, creating the provider included, is shown as an error.
            try
            {
                // go to setup zoom
                var service = new ProviderService(DortebexApp.Storage);
                // The success URL uses the scheme that WebAuthenticationCallbackActivity listens
                // for, so the browser's final redirect returns into the app and completes
                // AuthenticateAsync.
                var provider = await service.CreateAsync(new CreateProviderOptions()
                {
                    CompanyId = service.CompanyID,
                    Type = "zoom",
                    SuccessUrl = "bookfit://"
                });

                await Xamarin.Essentials.WebAuthenticator.AuthenticateAsync(new Uri(provider.AuthUrl), new Uri(provider.SuccessUrl));
                // _location.Provider is still null at this point, so LoadDataAsync fetches the
                // company's providers and takes the first one.
                await LoadDataAsync(_location);
                _swOnline.Checked = true;
            }
            catch (TaskCanceledException)
            {
                _swOnline.Checked = false;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// Going online hides the place field, and the setup button appears only when online is on
        /// and no provider is loaded. Assigning Checked elsewhere also runs this handler whenever
        /// the value changes.
        /// </summary>
        private void _swOnline_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            _txtLocation.Visibility = e.IsChecked ? ViewStates.Gone : ViewStates.Visible;
            _zoomSetup.Visibility = e.IsChecked && _location.Provider == null ? ViewStates.Visible : ViewStates.Gone;
        }

        private async void OnClick_SetLocation(object sender, EventArgs e)
        {
            if (IsValid())
            {
                if (_swOnline.Checked)
                {
                    // IsValid has already made sure a provider exists on this branch. With a
                    // provider named zoom, the saved name is "Hosted online with ZOOM" and the
                    // type is the provider's Type.
                    _location.LocationType = _location.Provider.Type;
                    _location.LocationName = "Hosted online with " + _location.Provider.Name.ToUpper();
                }
                else
                {
                    _location.LocationName = _txtLocation.Text;
                    _location.LocationType = "offline";
                }

                // The edited object goes back in the result intent under the same key it arrived
                // with.
                var bundle = new Bundle();
                var intent = new Intent();
                bundle.PutDataObject(KEY_LOCATION_RESULT, _location);
                intent.PutExtras(bundle);
                SetResult(Result.Ok, intent);
                this.Finish();
            }
        }

        private bool IsValid()
        {
            if (_swOnline.Checked)
            {
                if (_location.Provider == null) 
                {
                    ShowAlert("Error", "You must setup an online provider if you want to host online.");
                    return false;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(_txtLocation.Text))
                {
                    ShowAlert("Error", "Please enter a location name or place.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fetches providers only when the result has none, then rebuilds the controls from the
        /// result. Any LocationType other than exactly "offline", null included, counts as online:
        /// the switch turns on and the place field is hidden and emptied. "offline" turns the
        /// switch off and shows LocationName in the field.
        /// </summary>
        private async Task LoadDataAsync(LocationResult result)
        {
            try
            {
                if (result.Provider == null)
                {
                    ShowLoading();
                    var service = new ProviderService(DortebexApp.Storage);
                    var providers = await service.GetAsync(service.CompanyID);
                    result.Provider = providers.FirstOrDefault();
                    HideLoading();
                }

                // Both controls are hidden first. Setting Checked then runs
                // _swOnline_CheckedChange if the value changes, which may show the setup button
                // again, and the lines after it settle the place field.
                _txtLocation.Visibility = ViewStates.Gone;
                _zoomSetup.Visibility = ViewStates.Gone;
                _swOnline.Checked = result.LocationType != "offline";

                _textHostOnline.SetText(result.Provider == null ? "Host online" : "Host online with " + result.Provider.Name.ToUpper());
                _txtLocation.Visibility = result.LocationType != "offline" ? ViewStates.Gone : ViewStates.Visible;
                _txtLocation.Text = result.LocationType != "offline" ? "" : result.LocationName;
            }
            catch (Exception ex)
            {
                // HideLoading is repeated here because a failed fetch skips the call after the
                // await.
                HideLoading();
                HandleException(ex, true);
            }
        }
    }

    /// <summary>
    /// Receives VIEW intents for the app's custom scheme from a browser and hands them to
    /// Xamarin.Essentials, which finishes the pending WebAuthenticator call; NoHistory keeps this
    /// activity out of the back stack.
    /// </summary>
    [Activity(NoHistory = true, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "bookfit")]
    public class WebAuthenticationCallbackActivity : Xamarin.Essentials.WebAuthenticatorCallbackActivity
    {
    }

    /// <summary>
    /// Marked Serializable; it is passed in a Bundle under KEY_LOCATION_RESULT into
    /// ClassLocationController and back out of it.
    /// </summary>
    [Serializable]
    public class LocationResult
    {
        public string LocationName { get; set; }
        public Provider Provider { get; set; }
        public string LocationType { get; set; }

    }

}
