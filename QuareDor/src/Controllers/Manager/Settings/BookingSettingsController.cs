/*
 * Edits the company's advance-booking window: an on/off flag plus Opens and Closes values, each
 * shown as weeks - days - hours - minutes. PopulateFromExtras reads the Company, and SetUI wires
 * the switch, the two tappable rows and two DurationPickerDialog instances. LoadBookingSettings
 * then fills the texts and primes each dialog with its stored value. Confirming a dialog only
 * rewrites its row's text; the dialogs' Value properties are what Save copies back into the
 * company. The switch handler keeps _enabledBookingSettings and the panel visibility in step, and
 * Validate checks the pair only while the window is enabled.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using TelraZo.Services;
using QuareDor;
using DalraNix.Extensions;
using DalraNix.Widgets;
using QuareDor.Widget.Manager.Dialogs;

namespace QuareDor.Controllers.Manager.Settings
{
	[Activity(
			Label = "Booking Settings",
			ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
			WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
	public class BookingSettingsController : _BaseManagerController
	{
		public const string KEY_COMPANY = "DortebexManagerAndroid.Controllers.Settings.BookingSettingsController.Company";

		/// <summary>
		/// Stored in each row's Tag so the shared click handler can tell which picker to open.
		/// </summary>
		private const int TAG_EDITTEXT_FROM = 1;
		private const int TAG_EDITTEXT_TO = 2;

		private DurationPickerDialog _dialogFromDurationPicker;
		private DurationPickerDialog _dialogToDurationPicker;

		private Company _company;

		// Track if the booking window is switched on
		private bool _enabledBookingSettings = false;

		public BookingSettingsController() 
			: base()
		{ 
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			SetContentView (Resource.Layout.booking_settings_manager);
		}

		protected override void PopulateFromExtras (Bundle extras)
		{
			base.PopulateFromExtras (extras);

			if (extras != null) 
			{
				if (extras.ContainsKey(KEY_COMPANY))
				{
					_company = extras.GetDataObject<Company>(KEY_COMPANY);
				}
			}
		}

		protected override void SetUI()
		{
			base.SetUI ();

			SetTitle ("Booking Settings");

			var title = FindTextView(Resource.Id.textTitle);
			title.SetText("ADVANCE BOOKINGS", TextView.BufferType.Normal);

			var description = FindTextView(Resource.Id.textSettingsDescription);
			description.SetText("Restrict how far in advance people can book on classes", TextView.BufferType.Normal);

			var switchAdvanceBooking = FindSwitch(Resource.Id.switchSettings);
			switchAdvanceBooking.Checked = false;
			// The handler is attached before LoadBookingSettings sets Checked, so restoring a
			// stored true state raises CheckedChange and updates _enabledBookingSettings and the
			// panel.
			switchAdvanceBooking.CheckedChange += Switch_CheckChanged;

			var textFrom = FindTextView(Resource.Id.textViewHintFromDate);
			textFrom.SetText("Allow people to book classes in advance from", TextView.BufferType.Normal);

			var textFromValue = FindTextView(Resource.Id.textViewFromDate);
			textFromValue.SetText("00 - 00 - 00 - 00", TextView.BufferType.Normal);

			var layoutFrom = FindRelativeLayout(Resource.Id.layoutFromDate);
			layoutFrom.Tag = TAG_EDITTEXT_FROM;
			layoutFrom.Click += BookingEditText_Focus;

			var textTo = FindTextView(Resource.Id.textViewHintToDate);
			textTo.SetText("Allow people to book classes in advance to", TextView.BufferType.Normal);

			var textToValue = FindTextView(Resource.Id.textViewToDate);
			textToValue.SetText("00 - 00 - 00 - 00", TextView.BufferType.Normal);
			textToValue.Click += BookingEditText_Focus;

			var layoutTo = FindRelativeLayout(Resource.Id.layoutToDate);
			layoutTo.Tag = TAG_EDITTEXT_TO;
			layoutTo.Click += BookingEditText_Focus;

			var buttonSave = FindButton (Resource.Id.buttonSaveBookingSettings);
			buttonSave.Click += SaveButton_Click;

			// Both pickers start at 0 and share DialogPicker_Confirm, which tells them apart by
			// the sender.
			_dialogFromDurationPicker = new DurationPickerDialog (this, 0);
			_dialogFromDurationPicker.OnConfirm += DialogPicker_Confirm;

			_dialogToDurationPicker = new DurationPickerDialog (this, 0);
			_dialogToDurationPicker.OnConfirm += DialogPicker_Confirm;

			LoadBookingSettings ();
		}

		private void LoadBookingSettings()
		{
			if (_company != null) 
			{
				var switchAdvanceBooking = FindSwitch(Resource.Id.switchSettings);
				switchAdvanceBooking.Checked = _company.BookingWindow.IsActive;

				TextView textFromValue;

				// Opens is read as a count of minutes. For example, 10140 gives 7 days 1 hour:
				// TotalDays is about 7.04, so weeks is 1 and days is the truncated remainder 0,
				// and the text reads "01 - 00 - 01 - 00".
				var timeSpanFrom = new TimeSpan(0, _company.BookingWindow.Opens, 0);

				var weeksFrom =(int)Math.Floor(timeSpanFrom.TotalDays / 7);
				var daysFrom = (int)(timeSpanFrom.TotalDays - (weeksFrom * 7));

				textFromValue = FindTextView(Resource.Id.textViewFromDate);
				textFromValue.SetText(string.Format("{0:00} - {1:00} - {2:00} - {3:00}", weeksFrom, daysFrom, timeSpanFrom.Hours, timeSpanFrom.Minutes), TextView.BufferType.Normal);

				_dialogFromDurationPicker.Update(_company.BookingWindow.Opens);

				TextView textToValue;

				// Same split for Closes: 1500 minutes gives 0 weeks, 1 day, 1 hour and shows "00 -
				// 01 - 01 - 00".
				var timeSpanTo = new TimeSpan(0, _company.BookingWindow.Closes, 0);

				var weeksTo =(int)Math.Floor(timeSpanTo.TotalDays / 7);
				var daysTo = (int)(timeSpanTo.TotalDays - (weeksTo * 7));

				textToValue = FindTextView(Resource.Id.textViewToDate);
				textToValue.SetText(string.Format("{0:00} - {1:00} - {2:00} - {3:00}", weeksTo, daysTo, timeSpanTo.Hours, timeSpanTo.Minutes), TextView.BufferType.Normal);

				_dialogToDurationPicker.Update(_company.BookingWindow.Closes);

				SetBookingSettingsVisibility (_company.BookingWindow.IsActive);
			}
			else
			{
				// Without a company the panel is hidden and both texts keep their zero
				// placeholders.
				SetBookingSettingsVisibility (false);
			}
		}

		private void SetBookingSettingsVisibility(bool show)
		{
			var layoutSettings = FindLinearLayout (Resource.Id.layoutBookingSettings);
			if (show) {
				layoutSettings.Visibility = ViewStates.Visible;
			} else {
				// Gone rather than Invisible, so the hidden panel takes no space in the layout.
				layoutSettings.Visibility = ViewStates.Gone;
			}
		}

		private bool Validate()
		{
			var validated = true;

			// Rejects the save when the Closes picker's value is greater than the Opens picker's,
			// for example values 1440 and 2880; with the window switched off any pair passes.
			if (_enabledBookingSettings) 
			{
				// As we are enabling the booking window
				// Ensure that the opens date is bigger than the closes date
				if (_dialogToDurationPicker.Value > _dialogFromDurationPicker.Value) 
				{
					ShowAlert("Error", "The booking values you have chosen will not allow people to book on to your classes");
					validated = false;
				}
			}

			return validated;
		}

		private void Save()
		{
			ShowLoading ("Updating your settings...");

			// The dialog values are written into Opens and Closes even when the window is off, so
			// the stored durations are kept alongside the inactive flag.
			_company.BookingWindow.IsActive = _enabledBookingSettings;
			_company.BookingWindow.Opens = _dialogFromDurationPicker.Value;
			_company.BookingWindow.Closes = _dialogToDurationPicker.Value;

			// The continuation runs on the captured UI context; success closes the screen, and
			// failure leaves it open and passes the exception to HandleException.
			DortebexApplication.Manager.Accounts.UpdateCompany (_company).ContinueWith (companyUpdateTask => 
				{
					HideLoading();

					if(companyUpdateTask.Exception == null){
						Finish();
					}else{

						HandleException(companyUpdateTask.Exception, true);
					}
				}, TaskScheduler.FromCurrentSynchronizationContext ());
		}

		private void Switch_CheckChanged(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
		{
			_enabledBookingSettings = e.IsChecked;

			SetBookingSettingsVisibility (e.IsChecked);
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			if (Validate()) {
				Save();
			}
		}

		private void BookingEditText_Focus(object sender, EventArgs e)
		{
			// Only RelativeLayout senders carry the tag set in SetUI; any other sender is ignored.
			var layout = sender as RelativeLayout;
			if (layout != null) {

				var tag = (int)layout.Tag;

				switch(tag)
				{
				case TAG_EDITTEXT_FROM:
					// The string tags name the dialog fragments in the support fragment manager.
					_dialogFromDurationPicker.Show (this.SupportFragmentManager, "dialogFromPicker");
					break;

				case TAG_EDITTEXT_TO:
					_dialogToDurationPicker.Show (this.SupportFragmentManager, "dialogToPicker");
					break;
				}
			}
		}

		private void DialogPicker_Confirm(object sender, DurationPickerEventArgs e)
		{
			// Zero-padded to two digits, matching the format LoadBookingSettings writes.
			var durationValue = string.Format ("{0:00} - {1:00} - {2:00} - {3:00}", e.Weeks, e.Days, e.Hours, e.Minutes);

			if (sender == _dialogFromDurationPicker) {
				var textValue = FindTextView (Resource.Id.textViewFromDate);
				textValue.SetText (durationValue, TextView.BufferType.Normal);
			} else if (sender == _dialogToDurationPicker) {
				var textValue = FindTextView (Resource.Id.textViewToDate);
				textValue.SetText (durationValue, TextView.BufferType.Normal);
			}
		}
	}
}
