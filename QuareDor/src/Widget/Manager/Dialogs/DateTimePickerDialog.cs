/*
 * Date-and-time picker dialog that edits a DateTimeOffset held in the fragment. The constructor or
 * Update sets it, OnCreateDialog copies it into a date picker and a 24-hour time picker, and OK
 * rebuilds it from the pickers and raises OnConfirm with a DateTimePickerEventArgs. Cancel only
 * raises OnDismissed and leaves the value unchanged. BindToProperty adds an OnConfirm handler that
 * writes each confirmed value into a named property of another object by reflection, and GetValue
 * exposes the value for validation. Title and ShowTime take effect the next time the dialog is
 * created.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using TelraZo.UI.Validation;

namespace QuareDor.Widget.Manager.Dialogs
{
public class DateTimePickerEventArgs : EventArgs
{
    private DateTimeOffset _datetime;

    public DateTimePickerEventArgs(DateTimeOffset dt)
    {
        _datetime = dt;
    }

    public DateTimeOffset Value
    {
        get
        {
            return _datetime;
        }
    }
}

public class DateTimePickerDialog : DialogFragment, IValidatedView
{
    public delegate void DateTimePickerEventHandler(object sender, DateTimePickerEventArgs e);
    public event DateTimePickerEventHandler OnConfirm;
    public event EventHandler OnDismissed;

    private readonly Context _context;
    private DateTimeOffset _currentDateTime;
    private DatePicker _pickerDate;
    private TimePicker _pickerTime;
    private String _title = "Date and Time";
    private Object _boundObj;
    private PropertyInfo _boundProperty;

    public DateTimePickerDialog(Context context, DateTimeOffset initialDateTime)
    {
        _context = context;
        _currentDateTime = initialDateTime;
        ShowTime = true;
    }

    public override Dialog OnCreateDialog(Bundle savedInstanceState)
    {
        var inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
        View view = inflater.Inflate(Resource.Layout.dialog_datetimepicker, null);

        _pickerDate = view.FindViewById<DatePicker>(Resource.Id.DatePicker);
        _pickerDate.DateTime = _currentDateTime.DateTime;
        _pickerTime = view.FindViewById<TimePicker>(Resource.Id.TimePicker);
        _pickerTime.CurrentHour = new Java.Lang.Integer(_currentDateTime.Hour);
        _pickerTime.CurrentMinute = new Java.Lang.Integer(_currentDateTime.Minute);
        _pickerTime.SetIs24HourView(new Java.Lang.Boolean(true));
        // With ShowTime false the time picker is hidden, but its hour and minute are still added
        // in when OK is pressed.
        _pickerTime.Visibility = ShowTime ? ViewStates.Visible : ViewStates.Gone;
        UpdateUI();

        AlertDialog.Builder builder = new AlertDialog.Builder(_context);
        builder.SetTitle(_title);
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
            // Starts from midnight of the picked day and adds the picked hour and minute, so
            // seconds are always zero; hour 14 and minute 30 give 14:30:00 on that day.
            var dt = _pickerDate.DateTime.Date;
            dt = dt.AddHours((int)_pickerTime.CurrentHour);
            dt = dt.AddMinutes((int)_pickerTime.CurrentMinute);
            _currentDateTime = dt;
            if (OnConfirm != null)
            {
                OnConfirm(this, new DateTimePickerEventArgs(_currentDateTime));
            }
        });

        return builder.Create();
    }

    /// <summary>
    /// Changes only the stored value; pickers already shown keep their positions until the dialog
    /// is created again.
    /// </summary>
    public void Update(DateTimeOffset datetime)
    {
        _currentDateTime = datetime;
    }

    public String Title
    {
        set
        {
            _title = value;
        }
    }

    public DateTimeOffset Value
    {
        get
        {
            return _currentDateTime;
        }
    }

    public bool ShowTime { get; set; }

    public object GetValue()
    {
        return Value;
    }

    public void BindToProperty(object obj, string property)
    {
        if (obj != null)
        {
            _boundObj = obj;
            _boundProperty = obj.GetType().GetProperty(property);
            // Every call adds another handler, and all of them read the shared bound fields, so
            // after two calls the latest property is written twice on each confirm.
            OnConfirm += (sender, e) =>
            {
                if (_boundProperty != null && _boundProperty.CanWrite)
                {
                    // A DateTime property gets the date and time without the offset, while any
                    // other property type gets the DateTimeOffset itself.
                    if (_boundProperty.PropertyType.Equals(typeof(DateTime)))
                        _boundProperty.SetValue(_boundObj, Value.DateTime);
                    else
                        _boundProperty.SetValue(_boundObj, Value);
                }
            };
        }
    }

    private void UpdateUI()
    {
        // DatePicker months count from zero, so March, month 3 here, is passed as 2.
        _pickerDate.UpdateDate(_currentDateTime.Year, _currentDateTime.Month - 1, _currentDateTime.Day);
        _pickerTime.CurrentHour = new Java.Lang.Integer(_currentDateTime.Hour);
        _pickerTime.CurrentMinute = new Java.Lang.Integer(_currentDateTime.Minute);
    }
}


} //namespace
