/*
 * Edits the start time and length of a class session in a portrait screen and hands the chosen
 * values back to the calling activity as a result. PopulateFromExtras reads the session and
 * decides between create and edit mode. SetUI then builds one picker dialog per setting, and each
 * dialog's confirm handler updates both the visible picker row and the matching field. SetUI also
 * wires each row to open its dialog. In edit mode the rows are filled from the session and the
 * repeat and run-until rows are hidden, and the update button packs the fields into an Intent,
 * sets an OK result and finishes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using TelraZo.UI;
using DalraNix.Extensions;
using QuareDor.Widget.Manager.Dialogs;
using System;

namespace QuareDor.Controllers.Manager.ClassManagement
{
    [Activity(Label = "Edit Schedule",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    public class EditScheduleController : _BaseManagerController
    {
        /// <summary>
        /// Extras key under which the calling activity passes the Session; when it is absent the
        /// screen starts in create mode with the current time.
        /// </summary>
        public const string KEY_SESSION = "DortebexManagerAndroid.Controllers.ClassManagement.EditScheduleController.KeySession";

        private DalraNix.Widgets.PickerTextView _pickerStarts;
        private DalraNix.Widgets.PickerTextView _pickerDuration;
        private DalraNix.Widgets.PickerTextView _pickerRepeats;
        private DalraNix.Widgets.PickerTextView _pickerRuns;
        private DalraNix.Widgets.PickerTextView _pickerNumberOfSessions;

        private TextPickerDialog _dialogRepeats;
        private TextPickerDialog _dialogRuns;
        private NumberPickerDialog _dialogNumberOfSessions;
        private DateTimePickerDialog _dialogStarts;
        private DurationPickerDialog _dialogDuration;

        private Session _session;

        /// <summary>
        /// True when creating a new class; it decides which rows SetUI shows and which keys Update
        /// writes into the result.
        /// </summary>
        private bool _isCreating = false;

        /// <summary>
        /// Starts at the current local time through the implicit DateTime to DateTimeOffset
        /// conversion, and is replaced by the session start when a session is passed in.
        /// </summary>
        private DateTimeOffset _startDate = DateTime.Now;
        /// <summary>
        /// Length in minutes, the same unit the duration confirm handler produces; 60 is used until
        /// the user or the session sets it.
        /// </summary>
        private int _duration = 60;

        /// <summary>
        /// The first entry of each option list matches the default field value below and the
        /// initial row text set in SetUI, so all three must change together.
        /// </summary>
        private string[] _optionsRepeats = new string[] { "1 week", "2 weeks", "4 weeks" };
        private string[] _optionsRuns = new string[] { "No end date", "No. of sessions" };

        private string _repeatEvery = "1 week";
        private string _runUntil = "No end date";
        /// <summary>
        /// Written into the result in create mode whatever run-until choice is made; the number
        /// dialog limits it to 1 through 52.
        /// </summary>
        private int _numberOfSessions = 1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.main_manager_class_edit_schedule);
        }

        protected override void PopulateFromExtras(Bundle extras)
        {
            base.PopulateFromExtras(extras);

            if (extras != null)
            {
                if (extras.ContainsKey(KEY_SESSION))
                {
                    _session = extras.GetDataObject<Session>(KEY_SESSION);
                    _startDate = _session.Start;
                }
            }

            // A session without an Id, or no session in the extras, is treated as a new class,
            // which turns on the repeat and run-until pickers.
            _isCreating = _session?.Id == null;
        }

        protected override void SetUI()
        {
            base.SetUI();

            // The dialogs are built before the picker rows they update, which works because their
            // handlers only touch the picker fields once a value is confirmed, after SetUI has
            // assigned them.
            _dialogStarts = new DateTimePickerDialog(this, _startDate);
            _dialogStarts.OnConfirm += (object sender, DateTimePickerEventArgs e) =>
            {
                _pickerStarts.SetText(string.Format(EditClassController.SCHEDULE_DATE_FORMAT, e.Value));
                _startDate = e.Value;
            };

            _dialogDuration = new DurationPickerDialog(this, 0)
            {
                WeeksEnabled = false,
                DaysEnabled = false
            };
            _dialogDuration.OnConfirm += (object sender, DurationPickerEventArgs e) =>
            {
                _pickerDuration.SetText($"{e.Hours}hr {e.Minutes}min");
                // Converts the picked hours and minutes to whole minutes; for example, 1 hr 30 min
                // gives 90.
                _duration = (int)new TimeSpan(e.Hours, e.Minutes, 0).TotalMinutes;
            };

            _dialogRepeats = new TextPickerDialog(this, _optionsRepeats, _repeatEvery);
            _dialogRepeats.Title = "Repeats every";
            _dialogRepeats.OnConfirm += (object sender, TextPickerDialogEventArgs e) =>
            {
                _pickerRepeats.SetText(e.Value);
                _repeatEvery = e.Value;
            };

            _dialogRuns = new TextPickerDialog(this, _optionsRuns, _runUntil);
            _dialogRuns.Title = "Run until";
            _dialogRuns.OnConfirm += (object sender, TextPickerDialogEventArgs e) =>
            {
                _pickerRuns.SetText(e.Value);
                _runUntil = e.Value;

                // Choosing the option at index 1 shows the count row, and choosing "No end date"
                // hides it again, though the last picked count stays in _numberOfSessions.
                if (e.Value.Equals(_optionsRuns[1]))
                {
                    _pickerNumberOfSessions.Visibility = ViewStates.Visible;
                }
                else
                {
                    _pickerNumberOfSessions.Visibility = ViewStates.Gone;
                }
            };

            _dialogNumberOfSessions = new NumberPickerDialog(this, _numberOfSessions);
            _dialogNumberOfSessions.Title = "No. of sessions";
            _dialogNumberOfSessions.MinValue = 1;
            _dialogNumberOfSessions.MaxValue = 52;
            _dialogNumberOfSessions.OnConfirm += (object sender, NumberPickerDialogEventArgs e) =>
            {
                _pickerNumberOfSessions.SetText(e.Value.ToString());
                _numberOfSessions = e.Value;
            };

            _pickerStarts = FindPickerTextView(Resource.Id.picker_starts);
            _pickerStarts.SetContent("Starts", string.Format(EditClassController.SCHEDULE_DATE_FORMAT, _startDate));
            _pickerStarts.Click += delegate { _dialogStarts.Show(this.SupportFragmentManager, "dialogFromPicker"); };

            _pickerDuration = FindPickerTextView(Resource.Id.picker_duration);
            _pickerDuration.SetContent("Duration", Strings.GetDurationString(_duration, "h", "m"));
            _pickerDuration.Click += delegate { _dialogDuration.Show(this.SupportFragmentManager, "dialogFromPicker"); };

            _pickerRepeats = FindPickerTextView(Resource.Id.picker_repeats);
            _pickerRepeats.SetContent("Repeat every", "1 week");
            _pickerRepeats.Click += delegate { _dialogRepeats.Show(this.SupportFragmentManager, "dialogFromPicker"); };

            _pickerRuns = FindPickerTextView(Resource.Id.picker_runs);
            _pickerRuns.SetContent("Run until", "No end date");
            _pickerRuns.Click += delegate { _dialogRuns.Show(this.SupportFragmentManager, "dialogFromPicker"); };

            _pickerNumberOfSessions = FindPickerTextView(Resource.Id.picker_number_of_sessions);
            _pickerNumberOfSessions.SetContent("No. of sessions", "1");
            _pickerNumberOfSessions.Click += delegate { _dialogNumberOfSessions.Show(this.SupportFragmentManager, "dialogFromPicker"); };
            _pickerNumberOfSessions.Visibility = ViewStates.Gone;

            var btnUpdate = FindButton(Resource.Id.btnUpdate);
            btnUpdate.Click += Update_Click;

            // This runs after every row and dialog exists because LoadClassSchedule writes to
            // both; in edit mode the repeat and run-until rows are hidden, so only start and
            // duration can change.
            if (_isCreating == false)
            {
                LoadClassSchedule();
                _pickerRepeats.Visibility = ViewStates.Gone;
                _pickerRuns.Visibility = ViewStates.Gone;
                _pickerNumberOfSessions.Visibility = ViewStates.Gone;
            }
        }

        void LoadClassSchedule()
        {
            // NOTE: As schedule will always refer to a single session, it will not be repeating or running
            // until dates. Therefore, we just deal with schedule  and duration. Repeats and runs until 
            // will be hidden.

            if (_session != null)
            {
                // Start date and time
                _startDate = _session.Start;
                _duration = _session.Duration;

                _pickerStarts.SetText(string.Format(EditClassController.SCHEDULE_DATE_FORMAT, _startDate));
                _dialogStarts.Update(_startDate);

                // Length
                _pickerDuration.SetText(Strings.GetDurationString(_duration, "h", "m"));
                _dialogDuration.Update(_duration);
            }
        }

        private void Update()
        {
            var bundle = new Bundle();
            var intent = new Intent();

            // Ticks of a DateTimeOffset count its clock time, and the offset itself is not stored,
            // so the receiver gets the wall-clock start only.
            bundle.PutLong("starts", _startDate.Ticks);
            bundle.PutInt("duration", _duration);

            // Repeat, run-until and session count are added only for a new class, so the result of
            // an edit carries just "starts" and "duration".
            if (_isCreating == true)
            {
                bundle.PutString("repeats", _repeatEvery);
                bundle.PutString("runs", _runUntil);
                bundle.PutInt("sessions", _numberOfSessions);
            }

            intent.PutExtras(bundle);
            // The caller reads these keys from the result Intent once Finish closes this screen.
            SetResult(Result.Ok, intent);

            Finish();
        }

        #region -- Event Handlers --

        void Update_Click(object sender, EventArgs e)
        {
            Update();
        }

        #endregion
    }
}
