/*
 * Edits a manager's own name together with the company's name, phone, website and location. The
 * Account and Company arrive as data objects in the extras, and LoadProfile copies them into the
 * form. The location is chosen on FindLocationController, and OnActivityResult reads its JSON
 * reply into _location. On save, Validate checks the fields in order. UpdateProfile then writes
 * the form back into the same two objects and sends both updates at once, closing the screen only
 * when both succeed.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using Newtonsoft.Json;
using QuareDor.Controllers.Shared;
using TelraZo.Services;
using QuareDor;
using DalraNix.Extensions;
using DalraNix.Widgets;

namespace QuareDor.Controllers.Manager.Settings
{
	[Activity(
			Label = "Profile",
			ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
			WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	public class ProfileController : _BaseManagerController
	{
		public const string KEY_ACCOUNT = "DortebexManagerAndroid.Controllers.Settings.ProfileController.Account";
		/// <summary>
		/// Callers must use this exact constant, including its spelling, when putting the company
		/// extra.
		/// </summary>
		public const string KEY_COMPANY = "DortebexManagerAndroid.Controllers.Settings.ProfileController.Comapny";

		private EditText _textFirstName;
		private EditText _textLastName;
		private EditTextWithIcon _textBusinessName;
		private EditTextWithIcon _textTelephone;
		private EditTextWithIcon _textWebsite;

		/// <summary>
		/// Filled from the extras in PopulateFromExtras; each one stays null when its key is
		/// missing.
		/// </summary>
		Account _account = null;
		Company _company = null;
		/// <summary>
		/// Kept apart from _company.Location until UpdateProfile copies it across, so a newly
		/// chosen place is applied only if the save goes ahead.
		/// </summary>
		Location _location = null;

		public ProfileController() 
			: base()
		{ 
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView (Resource.Layout.profile);
		}

		protected override void PopulateFromExtras (Bundle extras)
		{
			base.PopulateFromExtras (extras);

			if (extras != null) {
				if (extras.ContainsKey (KEY_ACCOUNT)) {
					_account = extras.GetDataObject<Account> (KEY_ACCOUNT);
				}

				if (extras.ContainsKey (KEY_COMPANY)) {
					_company = extras.GetDataObject<Company> (KEY_COMPANY);
				}
			}
		}

		protected override void SetUI()
		{
			base.SetUI ();

			SetTitle ("Profile");

			_textFirstName = FindEditText (Resource.Id.textEditFirstName);
			_textFirstName.Hint = "First name";

			_textLastName = FindEditText (Resource.Id.textEditLastName);
			_textLastName.Hint = "Last name";

			_textBusinessName = FindEditTextWithIcon (Resource.Id.textBusinessName);
			_textBusinessName.Hint = "Business name";
			_textBusinessName.SetImage (Resource.Drawable.company);

			_textTelephone = FindEditTextWithIcon (Resource.Id.textTelephone);
			_textTelephone.Hint = "Telephone";
			_textTelephone.SetImage (Resource.Drawable.telephone);

			_textWebsite = FindEditTextWithIcon (Resource.Id.textWebsite);
			_textWebsite.Hint = "Website";
			_textWebsite.SetImage (Resource.Drawable.globe);

			var imageButton = FindViewById<ImageView> (Resource.Id.imageButtonFindLocation);
			imageButton.SetImageResource (Resource.Drawable.pin);

			imageButton.SetColorFilter (Resources.GetColor (Resource.Color.darkgray));

			var textFindLocation = FindViewById<TextView> (Resource.Id.textEditLocationAddress);
			textFindLocation.Hint = "Start typing...";
			// A tap on the address opens the location picker, and its result comes back through
			// OnActivityResult.
			textFindLocation.Click += FindLocation_Click;

			var buttonSave = FindButton (Resource.Id.buttonSaveProfile);
			buttonSave.Click += Save_Click;

			LoadProfile ();
		}

		protected override void OnActivityResult (int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);

			// Find Location
			if (requestCode == 1) {
				// Only an OK result is read; a cancelled picker leaves any earlier location in
				// place.
				if (resultCode == Result.Ok) 
				{
					// An OK result clears any earlier location first, so a result with no usable
					// location leaves _location null and Validate asks for one again.
					_location = null;

					// The extra key is written out in full here and has to match the key the
					// location screen uses for its reply.
					if (data != null && data.HasExtra ("QuareDor.Controllers.Shared.FindLocationController.LocationKey")) {
						var locationJson = data.GetStringExtra ("QuareDor.Controllers.Shared.FindLocationController.LocationKey");

						if (!string.IsNullOrWhiteSpace (locationJson)) {
							_location = JsonConvert.DeserializeObject<Location> (locationJson);

							if (_location != null) {
								var textLocation = FindTextView (Resource.Id.textEditLocationAddress);
								textLocation.SetText (_location.Address, TextView.BufferType.Normal);
							}
						}
					}
				}
			}
		}

		private void LoadProfile()
		{
			// Fields are filled only when both objects were passed. Otherwise the form stays blank
			// and saving will throw on the null objects.
			if (_account != null && _company != null) {
				_textFirstName.SetText (_account.FirstName, TextView.BufferType.Normal);
				_textLastName.SetText (_account.LastName, TextView.BufferType.Normal);
				_textBusinessName.Text = _company.Name;
				_textTelephone.Text = _company.Telephone;
				_textWebsite.Text = _company.Web;

				if (_company.Location != null) {
					var textAddress = FindTextView (Resource.Id.textEditLocationAddress);
					textAddress.SetText (_company.Location.Address, TextView.BufferType.Normal);

					// Keeps the saved location so Validate passes without choosing a new one.
					_location = _company.Location;
				}
			}
		}

		private bool Validate()
		{
			var validated = true;

			// Checks run in order and stop at the first failure, so only one alert is shown; the
			// website is checked before the location.
			if (string.IsNullOrWhiteSpace (_textFirstName.Text)) {
				ShowAlert ("Error", "Please supply your firstname");
				validated = false;
			}
			else if (string.IsNullOrWhiteSpace (_textLastName.Text)) {
				ShowAlert ("Error", "Please supply your last name");
				validated = false;
			}
			else if (string.IsNullOrWhiteSpace (_textBusinessName.Text)) {
				ShowAlert ("Error", "Please supply your company name");
				validated = false;
			}
			else if (string.IsNullOrWhiteSpace (_textTelephone.Text)) {
				ShowAlert ("Error", "Please supply a contact telephone number");
				validated = false;
			}
			else
			{
				// TryCreate's parsed result is not needed; only whether it succeeds matters.
				Uri dummy;
				if (!string.IsNullOrWhiteSpace(_textWebsite.Text) && !Uri.TryCreate ("http://" + _textWebsite.Text, UriKind.Absolute, out dummy)) {
					ShowAlert ("Error", "The website address is not valid");
					validated = false;
				}
				else if(_location == null){
					ShowAlert ("Error", "Please supply your location");
					validated = false;
				}
			}

			return validated;
		}

		private void UpdateProfile()
		{
			// Show loading
			ShowLoading(-1);

			// The form is written into the objects taken from the extras before either request is
			// sent, and the texts are stored untrimmed.
			_account.FirstName = _textFirstName.Text;
			_account.LastName = _textLastName.Text;
			_company.Location = _location;
			_company.Name = _textBusinessName.Text;
			_company.Telephone = _textTelephone.Text;
			_company.Web = _textWebsite.Text;

			// Both calls start while the array is built, so the two updates run concurrently.
			var tasks = new System.Threading.Tasks.Task[]
			{
				DortebexApplication.Manager.Accounts.UpdateAccountAsync(_account),
				DortebexApplication.Manager.Accounts.UpdateCompany(_company)
			};

			// Finishes only if both updates succeed. A failure in one does not undo the other.
			System.Threading.Tasks.Task.WhenAll(tasks).ContinueWith(all => 
				{
					HideLoading();

					if(all.Exception == null){

						Finish();
					}else{

						// WhenAll's exception is an AggregateException that can hold the failure
						// of either update or of both.
						HandleException(all.Exception, true);
					}

				}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void FindLocation_Click(object sender, EventArgs e)
		{
			// Request code 1 is the one OnActivityResult checks for the location reply.
			LaunchModalActivity (typeof(FindLocationController), null, 1);
		}

		private void Save_Click(object sender, EventArgs e)
		{
			if (Validate ()) {
				UpdateProfile();
			}
		}
	}
}
