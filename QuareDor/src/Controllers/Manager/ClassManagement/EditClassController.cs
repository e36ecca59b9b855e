/*
 * Creates a new class session or edits an existing one: the form is in create mode when the passed
 * Session has no Id. SetUI builds the picker dialogs, fields and switches, and wires buttons that
 * open the location and schedule screens. Their results are written straight back into _session.
 * LoadSession, called last, overwrites the defaults with the session's values. Saving checks the
 * form, copies it into _session, then either creates the session or asks whether to update this
 * session only or all future ones. Either way, it returns the server's session under KEY_SESSION
 * with Result.Ok.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

using Android.Text;

using Android.Graphics.Drawables;

using Xamarin.Essentials;
using Android.Graphics;

using Plugin.Media;
using Android.Provider;

using System.Threading.Tasks;
using System.IO;
using PCLStorage;


using System.Linq;
using Refractored.Controls;

using MelveDor.Client.v1.Model;
using DalraNix.Widgets;
using DalraNix.Extensions;
using QuareDor.Widget.Manager.Dialogs;
using TelraZo.UI;
using Android.Text.Style;
using static Android.Text.Format.DateUtils;
using MelveDor.Api.Constants;
using QuareDor.Controllers.Manager.ClassManagement.Location;

namespace QuareDor.Controllers.Manager.ClassManagement
{
    [Activity(Label = "Class Details", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class EditClassController : _BaseManagerController
    {
        #region Data

        /// <summary>
        /// This shows abbreviated weekday, two-digit day, abbreviated month and 24-hour time, with
        /// no year.
        /// </summary>
        public static string SCHEDULE_DATE_FORMAT = "{0:ddd dd MMM HH:mm}";

        public EditClassController() : base()
        {
        }

        public const string KEY_SESSION = "DortebexManagerAndroid.Controllers.ClassManagement.EditClassController.KeySession";
        public const string KEY_COMPANY = "DortebexManagerAndroid.Controllers.ClassManagement.EditClassController.Company";

        private EditTextWithIcon _textName;
        private EditTextWithIcon _textPrice;
        private Switch _switchInduction;
        private Switch _switchPayments;
        private ActionButtonWithData _buttonSchedule;
        private ActionButtonWithData _buttonLocation;
        private PickerTextViewWithIcon _pickerSpaces;
        private PickerTextView _pickerFitness;
        private NumberPickerDialog _dialogSpacesPicker;
        private TextPickerDialog _dialogFitnessPicker;
        private Session _session;
        private Company _company;
        /// <summary>
        /// This holds the chosen location. It stays null until LoadSession or the location screen
        /// sets it, and IsValid rejects a null value.
        /// </summary>
        private LocationResult _locationResult;
        private bool _isCreating = false;
        /// <summary>
        /// These request codes route OnActivityResult to the matching handler.
        /// </summary>
        private const int RESULT_SCHEDULE = 1;
        private const int RESULT_LOCATION = 2;

        #endregion

        #region Overrides

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.EditClass);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            if (extras != null && extras.ContainsKey(KEY_SESSION)) _session = extras.GetDataObject<Session>(KEY_SESSION);
            if (extras != null && extras.ContainsKey(KEY_COMPANY)) _company = extras.GetDataObject<Company>(KEY_COMPANY);

            // _session must be present here. A null Id means the session has not been saved yet,
            // so the screen creates instead of updating.
            _isCreating = _session.Id == null;
        }

        protected async override void SetUI()
        {
            base.SetUI();

            SetTitle(_isCreating ? "Create Class" : "Edit Class");

            // spaces
            _dialogSpacesPicker = new Widget.Manager.Dialogs.NumberPickerDialog(this, 20);
            _dialogSpacesPicker.Title = "Spaces available";
            _dialogSpacesPicker.MaxValue = 200;
            // The confirmed number becomes the picker's text, which SaveAsync later reads back
            // with int.Parse.
            _dialogSpacesPicker.OnConfirm += (sender, e) => {
                _pickerSpaces.SetText(e.Value.ToString());
            };

            // fitness level
            _dialogFitnessPicker = new Widget.Manager.Dialogs.TextPickerDialog(this, new string[4] { "All", "Beginner", "Intermediate", "Advanced" }, "All");
            // These four strings must match FitnessLevels names, because SaveAsync turns the
            // chosen text back into the enum with Enum.Parse.
            _dialogFitnessPicker.Title = "Fitness level";
            _dialogFitnessPicker.OnConfirm += (sender, e) => {
                _pickerFitness.SetText(e.Value);
            };

            _textName = this.FindEditTextWithIcon(Resource.Id.textName);
            _textName.Hint = "Class name";
            _textName.SetImage(Resource.Drawable.ic_school_olive_24dp);
            _textName.InputType = InputTypes.ClassText | InputTypes.TextFlagCapWords;

            _buttonLocation = this.FindActionButtonWithData(Resource.Id.actionButtonLocation);
            // Any LocationType other than exactly "offline", null included, gets the online icon.
            if (_session.LocationType != "offline")
            {
                _buttonLocation.SetContent(_isCreating ? "Choose location or host online" : "Location", null, Resource.Drawable.ic_group_add_white_24dp);
            }
            else
            {
                _buttonLocation.SetContent(_isCreating ? "Choose location or host online" : "Location", null, Resource.Drawable.ic_location_orange);
            }
            _buttonLocation.Click += (sender, e) =>
            {
                var extras = new Bundle();
                // The location screen receives the current type and name from _session, under the
                // same key that HandleLocationResult reads back.
                extras.PutDataObject("DortebexManagerAndroid.Controllers.ClassManagement.ClassLocationController.KeyLocationResult", new LocationResult() { LocationType = _session.LocationType, LocationName = _session.LocationName});
                this.LaunchActivityForResult(typeof(ClassLocationController), extras, RESULT_LOCATION);
            };

            _pickerSpaces = this.FindPickerTextViewWithIcon(Resource.Id.textSpaces);
            // "20" is only a starting value that LoadSession replaces with the session's spaces.
            _pickerSpaces.SetContent("Number of spaces", "20", Resource.Drawable.ic_member);
            _pickerSpaces.Click += (sender, e) =>
            {
                _dialogSpacesPicker.Show(this.SupportFragmentManager, "dialogFromPicker");
            };

            _buttonSchedule = this.FindActionButtonWithData(Resource.Id.actionButtonSchedule);
            _buttonSchedule.SetContent("Schedule", Resource.Drawable.ic_schedule_white_24dp);
            // The current time is a placeholder until LoadSession shows the session start.
            _buttonSchedule.SetData(string.Format(SCHEDULE_DATE_FORMAT, DateTime.Now));
            _buttonSchedule.Click += (sender, e) =>
            {
                var extras = new Bundle();
                // The schedule screen receives _session itself, with its current start and
                // recurrence.
                extras.PutDataObject("DortebexManagerAndroid.Controllers.ClassManagement.EditScheduleController.KeySession", _session);
                this.LaunchActivityForResult(typeof(EditScheduleController), extras, RESULT_SCHEDULE);
            };

            _pickerFitness = this.FindPickerTextView(Resource.Id.textFitness);
            _pickerFitness.SetContent("Fitness level", "All");
            _pickerFitness.Click += (sender, e) =>
            {
                _dialogFitnessPicker.Show(this.SupportFragmentManager, "dialogFromPicker");
            };

            var text = this.FindTextView(Resource.Id.textInductionTitle);
            text.SetText("Requires induction?");
            _switchInduction = this.FindSwitch(Resource.Id.switchInduction);
            _switchInduction.Checked = false;

            text = this.FindTextView(Resource.Id.textPaymentTitle);
            text.SetText("Online payment required");
            _switchPayments = this.FindSwitch(Resource.Id.switchPayment);
            _switchPayments.Checked = false;

            _textPrice = this.FindEditTextWithIcon(Resource.Id.textPrice);
            _textPrice.Hint = "0.00";
            _textPrice.SetImage(Resource.Drawable.ic_cost_green_24dp);
            _textPrice.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;

            var button = this.FindButton(Resource.Id.buttonSave);
            button.Click += Save_Click;

            // set visibility of price
            if (!_company.AcceptsPayments)
            {
                // Without company payments, the price field and the payment switch are hidden, and
                // IsValid and SaveAsync skip price handling altogether.
                _textPrice.Visibility = ViewStates.Gone;
                this.FindViewById(Resource.Id.layoutPayment).Visibility = ViewStates.Gone;
            }

            // This runs last so that the session's values overwrite the defaults set above.
            this.LoadSession();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Cancelled child screens change nothing. Otherwise the request code picks which
            // result to apply.
            if (resultCode == Result.Ok)
            {
                switch(requestCode)
                {
                    case RESULT_LOCATION:
                        this.HandleLocationResult(data);
                        break;
                    case RESULT_SCHEDULE:
                        this.HandleScheduleResult(data);
                        break;
                }
            }
        }

        void HandleLocationResult(Intent data)
        {
            
            // This expects the location screen to return extras under the same key used when
            // launching it.
            _locationResult = data.Extras.GetDataObject<LocationResult>("DortebexManagerAndroid.Controllers.ClassManagement.ClassLocationController.KeyLocationResult");
            if (_locationResult != null)
            {
                if (_locationResult.LocationType != "offline")
                {
                    _buttonLocation.SetContent("Location", _locationResult.LocationName, Resource.Drawable.ic_group_add_white_24dp);
                }
                else
                {
                    _buttonLocation.SetContent("Location", _locationResult.LocationName, Resource.Drawable.ic_location_orange);
                }

                // The choice is copied into _session right away, so the next location launch
                // starts from it even before saving.
                _session.LocationName = _locationResult.LocationName;
                _session.LocationType = _locationResult.LocationType;
            }
        }

        void HandleScheduleResult(Intent data)
        {
            if(data != null && data.Extras != null && _session != null)
            {
                // "starts" is a tick count for new DateTime(long). A missing value reads as 0,
                // which gives DateTime.MinValue.
                var starts = data.Extras.GetLong("starts");
                var duration = data.Extras.GetInt("duration");
                _session.Start = new DateTime(starts);
                _session.Duration = duration;
                _buttonSchedule.SetData(string.Format(SCHEDULE_DATE_FORMAT, new DateTime(starts)));

                // Recurrence is only set when creating. An edit changes just the start and the
                // duration.
                if(_isCreating)
                {
                    var repeats = data.Extras.GetString("repeats");
                    var runs = data.Extras.GetString("runs");
                    var maxOccurs = data.Extras.GetInt("sessions");
                    if (_session.Reccurancy == null) _session.Reccurancy = new RepeatPattern();
                    // The schedule screen only offers weekly repeats; the gap in weeks is held in
                    // SeparationCount.
                    _session.Reccurancy.Recurrs = RecurringTypes.Weekly;
                    _session.Reccurancy.SeparationCount = this.ParseRepeatType(repeats);
                    // "No end date", or a missing "runs" value, leaves MaxOccurrences null. Any
                    // other text uses the "sessions" count, which is 0 if missing.
                    _session.Reccurancy.MaxOccurrences = this.HasEndSession(runs) ? (int?)maxOccurs : null;
                }
            }
        }

        /// <summary>
        /// This returns false for null or exactly "No end date" (case-sensitive), and true for any
        /// other string.
        /// </summary>
        bool HasEndSession(string s)
        {
            if (s != null)
            {
                if (s.Equals("No end date"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else return false;
        }

        /// <summary>
        /// "2 weeks" gives 2 and "4 weeks" gives 4. Anything else, such as "3 weeks" or null, falls
        /// back to 1.
        /// </summary>
        int ParseRepeatType(string s)
        {
            int weeks = 1;
            if (s != null)
            {
                if (s.Equals("1 week"))
                {
                    weeks = 1;
                }
                else if (s.Equals("2 weeks"))
                {
                    weeks = 2;
                }
                else if (s.Equals("4 weeks"))
                {
                    weeks = 4;
                }
            }

            return weeks;
        }

        private void LoadSession()
        {
            // from current session defaults
            if (_session != null)
            {
                _textName.Text = _session.Name;
                _buttonLocation.SetData(_session.LocationName);
                _buttonSchedule.SetData(string.Format(SCHEDULE_DATE_FORMAT, _session.Start));
                _pickerSpaces.SetText(_session.TotalSpacesAvailable.ToString());
                // The dialog is kept in step with the shown value so that it opens on the
                // session's number.
                _dialogSpacesPicker.Update(_session.TotalSpacesAvailable);
                // The enum name shown here must be one of the picker's four strings.
                _pickerFitness.SetText(_session.FitnessLevel.ToString());
                _dialogFitnessPicker.Update(_session.FitnessLevel.ToString());

                _switchInduction.Checked = _session.InductionRequired;
                _switchPayments.Checked = _session.OnlinePayment;
                // Prices are stored in minor units unless the currency is zero-decimal. For
                // example, 1250 shows as "12.50", while a zero-decimal 500 shows as "500". With no
                // currency, the field stays empty, so a price must be typed before IsValid passes.
                if (_session.PriceCurrency != null)
                {
                    if (_session.PriceCurrency.ZeroDecimal) _textPrice.Text = _session.Price.ToString();
                    else _textPrice.Text = ((decimal)_session.Price / 100).ToString("N2");
                }
                // Seeding from the session lets an edit pass IsValid without reopening the
                // location screen.
                _locationResult = new LocationResult() { LocationType = _session.LocationType, LocationName = _session.LocationName };
            }
        }

        private bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(_textName.Text))
            {
                this.ShowAlert("Error", "The class name cannot be empty");
                return false;
            }
            // A location name is required only for offline classes, so an online type passes with
            // an empty name.
            if (_locationResult == null || (string.IsNullOrWhiteSpace(_locationResult.LocationName) && _locationResult.LocationType == "offline"))
            {
                this.ShowAlert("Error", "Please specify a location for this class.");
                return false;
            }
            if (_company.AcceptsPayments)
            {
                decimal d;
                if (!decimal.TryParse(_textPrice.Text, out d))
                {
                    this.ShowAlert("Error", "Price must be a valid number");
                    return false;
                }
                else if (d < 0)
                {
                    this.ShowAlert("Error", "Price must be 0 or more");
                    return false;
                }
            }

            return true;
        }

        private async Task AttemptSave()
        {
            if(this.IsValid())
            {
                await this.SaveAsync();
            }
        }

        private async Task SaveAsync()
        {
            this.HideKeyboard();

            // get changes
            _session.Name = _textName.Text.Trim();
            // This parses the text set by the spaces picker or LoadSession.
            _session.TotalSpacesAvailable = int.Parse(_pickerSpaces.GetText());
            // The match ignores case, so the picker text must name a FitnessLevels value.
            _session.FitnessLevel = (FitnessLevels)Enum.Parse(typeof(FitnessLevels), _pickerFitness.GetText(), true);
            _session.InductionRequired = _switchInduction.Checked;
            _session.LocationName = _locationResult.LocationName;
            _session.LocationType = _locationResult.LocationType;

            if (_company.AcceptsPayments)
            {
                _session.OnlinePayment = _switchPayments.Checked;

                decimal d;
                // This converts to stored units, e.g. 12.50 becomes 1250. The int cast truncates,
                // so 12.345 becomes 1234. A null or non-zero-decimal currency is multiplied by
                // 100.
                if (decimal.TryParse(_textPrice.Text, out d))
                    _session.Price = (int)(_session.PriceCurrency?.ZeroDecimal == true ? d : d * 100);
            }

            // save
            try
            {
                if(_isCreating)
                {
                    this.ShowLoading("Creating class...");
                    // The server's copy replaces _session, so the returned session carries its new
                    // Id.
                    _session = await this.DortebexApplication.Manager.Sessions.CreateSessionAsync(_session);
                    this.HideLoading();

                    var bundle = new Bundle();
                    var intent = new Intent();
                    bundle.PutDataObject(KEY_SESSION, _session);

                    intent.PutExtras(bundle);
                    this.SetResult(Result.Ok, intent);
                    this.Finish();
                }
                else
                {
                    // This returns at once; the dialog callbacks do the update, so errors there
                    // are caught in UpdateSessionAsync, not by this try.
                    this.ShowUpdateSessionAlert(async (a) => {
                        await UpdateSessionAsync(_session, false);
                    }, async (a) => {
                        await UpdateSessionAsync(_session, true);
                    });
                }
            }
            catch (Exception ex)
            {
                this.HideLoading();
                this.HandleException(ex, true);
            }
        }

        /// <summary>
        /// This has its own try because it runs from the dialog callbacks, outside the try in
        /// SaveAsync. On success it returns the server's session just as creation does.
        /// </summary>
        private async Task UpdateSessionAsync(Session session, bool updateAllFuture)
        {
            string msg = updateAllFuture ? "Update all future sessions..." : "Updating session...";
            try
            {
                this.ShowLoading(msg);
                _session = await this.DortebexApplication.Manager.Sessions.UpdateSessionAsync(session, updateAllFuture);
                this.HideLoading();

                var bundle = new Bundle();
                var intent = new Intent();
                bundle.PutDataObject(KEY_SESSION, _session);

                intent.PutExtras(bundle);
                this.SetResult(Result.Ok, intent);
                this.Finish();
            }
            catch (Exception ex)
            {
                this.HideLoading();
                this.HandleException(ex, true);
            }
        }

        private void ShowUpdateSessionAlert(Action<AlertDialog> singleSession = null, Action<AlertDialog> allFuture = null)
        {
            string message = "Would you like to update this session only or update this session and all future sessions from " + Strings.GetDateString(_session.Start.Date, false) + "?";
            var builder = new AlertDialog.Builder(this);
            builder.SetMessage(message);
            builder.SetTitle("Update session");
            builder.SetPositiveButton("This session only", delegate (object sender, DialogClickEventArgs args) {
                singleSession?.Invoke(sender as AlertDialog);
            });
            // The second button is added only when an all-future action is given, and SaveAsync
            // always passes one.
            if(allFuture != null)
            {
                builder.SetNegativeButton("All future sessions", delegate (object sender, DialogClickEventArgs args) {
                    allFuture?.Invoke(sender as AlertDialog);
                });
            }
            builder.Create().Show();
        }

        #endregion

        #region Event handkers

        /// <summary>
        /// Click handlers must return void, so this awaits AttemptSave. Service errors are handled
        /// inside SaveAsync and UpdateSessionAsync.
        /// </summary>
        private async void Save_Click(object sender, EventArgs e)
        {
            await this.AttemptSave();
        }

        #endregion
    }
}
