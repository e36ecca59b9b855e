/*
 * Duration picker dialog that holds a duration in whole minutes and shows it split across weeks,
 * days, hours and minutes pickers. The constructor and Update store the minutes together with a
 * TimeSpan of the same length, and OnCreateDialog sets the picker ranges before UpdateUI splits
 * that TimeSpan into the pickers. OK joins the four pickers back into a TimeSpan, stores its total
 * minutes as Value and raises OnConfirm with the four parts as picked, not the total. WeeksEnabled
 * and DaysEnabled are read only when the dialog is created.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace QuareDor.Widget.Manager.Dialogs
{
public class DurationPickerEventArgs : EventArgs
{
    private readonly int _weeks;
    private readonly int _days;
    private readonly int _hours;
    private readonly int _minutes;

    public DurationPickerEventArgs(int weeks, int days, int hours, int mins)
    {
        _weeks = weeks;
        _days = days;
        _hours = hours;
        _minutes = mins;
    }

    public int Weeks
    {
        get { return _weeks; }
    }
    public int Days
    {
        get { return _days; }
    }

    public int Hours
    {
        get { return _hours; }
    }
    public int Minutes
    {
        get { return _minutes; }
    }
}

public class DurationPickerDialog : DialogFragment
{
    public delegate void DurationPickerEventHandler(object sender, DurationPickerEventArgs e);
    public event DurationPickerEventHandler OnConfirm;
    public event EventHandler OnDismissed;

    private bool _weeksEnabled = true;
    private bool _daysEnabled = true;

    private readonly Context _context;
    private int _currentDuration;
    private TimeSpan _timespanDuration;

    private NumberPicker _pickerWeeks;
    private NumberPicker _pickerDays;
    private NumberPicker _pickerHours;
    private NumberPicker _pickerMins;

    public DurationPickerDialog(Context context, int currentDuration)
    {
        _context = context;
        _currentDuration = currentDuration;
        // Minutes beyond 59 carry into hours and days inside TimeSpan, so 90 gives 1 hour 30
        // minutes.
        _timespanDuration = new TimeSpan(0, currentDuration, 0);
    }

    public override Dialog OnCreateDialog(Bundle savedState)
    {
        var inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
        View view = inflater.Inflate(Resource.Layout.dialog_duration, null);

        _pickerWeeks = view.FindViewById<NumberPicker>(Resource.Id.PickerWeeks);
        _pickerWeeks.MaxValue = 20;
        _pickerWeeks.MinValue = 0;
        // A disabled weeks picker still receives the value UpdateUI gives it and is still counted
        // when OK is pressed.
        if (!_weeksEnabled)
        {
            _pickerWeeks.Enabled = false;
            var label = view.FindViewById<LinearLayout>(Resource.Id.WeeksLabel);
            label.Visibility = ViewStates.Gone;
        }
        _pickerDays = view.FindViewById<NumberPicker>(Resource.Id.PickerDays);
        // Days run up to 7, so 1 week and 7 days gives the same 14 days as 2 weeks and 0 days.
        _pickerDays.MaxValue = 7;
        _pickerDays.MinValue = 0;
        if (!_daysEnabled)
        {
            _pickerDays.Enabled = false;
            var label = view.FindViewById<LinearLayout>(Resource.Id.DaysLabel);
            label.Visibility = ViewStates.Gone;
        }
        _pickerHours = view.FindViewById<NumberPicker>(Resource.Id.PickerHours);
        _pickerHours.MaxValue = 23;
        _pickerHours.MinValue = 0;
        _pickerMins = view.FindViewById<NumberPicker>(Resource.Id.PickerMins);
        _pickerMins.MaxValue = 59;
        _pickerMins.MinValue = 0;
        UpdateUI();

        AlertDialog.Builder builder = new AlertDialog.Builder(_context);
        builder.SetTitle("Duration");
        builder.SetView(view);
        builder.SetNegativeButton("Cancel", (s, a) =>
        {
            if (OnDismissed != null)
            {
                OnDismissed(this, EventArgs.Empty);
            }
        });
        builder.SetPositiveButton("OK", (s, a) =>
        {
            // Each week becomes seven days; 1 week, 3 days, 3 hours and 15 minutes give 10 days
            // 3:15, which is 14595 minutes.
            _timespanDuration = new TimeSpan((_pickerWeeks.Value * 7) + _pickerDays.Value, _pickerHours.Value, _pickerMins.Value, 0);
            _currentDuration = Convert.ToInt32(_timespanDuration.TotalMinutes);
            if (OnConfirm != null)
            {
                OnConfirm(this, new DurationPickerEventArgs(_pickerWeeks.Value, _pickerDays.Value, _pickerHours.Value, _pickerMins.Value));
            }
        });

        return builder.Create();
    }

    public void Update(int duration)
    {
        _currentDuration = duration;
        _timespanDuration = new TimeSpan(0, duration, 0);
    }

    public bool WeeksEnabled
    {
        set
        {
            _weeksEnabled = value;
        }
    }

    public bool DaysEnabled
    {
        set
        {
            _daysEnabled = value;
        }
    }

    public int Value
    {
        get
        {
            return _currentDuration;
        }
    }

    private void UpdateUI()
    {
        // Weeks are the whole sevens in the total days and days are the truncated rest; 14595
        // minutes is 10.13 days, giving 1 week, 3 days, 3 hours and 15 minutes.
        Int32 weeks = (Int32)Math.Floor(_timespanDuration.TotalDays / 7);
        _pickerWeeks.Value = weeks;
        _pickerDays.Value = (Int32)(_timespanDuration.TotalDays - (weeks * 7));
        _pickerHours.Value = _timespanDuration.Hours;
        _pickerMins.Value = _timespanDuration.Minutes;
    }
}


} //namespace
