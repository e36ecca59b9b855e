/*
 * Integer picker dialog: the initial value, or one from Update, is shown on a NumberPicker whose
 * range comes from MinValue and MaxValue, 0 to 9999 unless set. OK stores the picked number as
 * Value and raises OnConfirm with it, while Cancel only raises OnDismissed. Title, range and value
 * are read only in OnCreateDialog, so they must be set before the dialog is shown.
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
/// <summary>
/// Carries the chosen number.
/// </summary>
public class NumberPickerDialogEventArgs : EventArgs
{
    public NumberPickerDialogEventArgs(int value)
    {
        Value = value;
    }

    public int Value { get; private set; }
}

public class NumberPickerDialog : DialogFragment
{
    public delegate void NumberPickerEventHandler(object sender, NumberPickerDialogEventArgs e);
    public event NumberPickerEventHandler OnConfirm;
    public event EventHandler OnDismissed;

    private readonly Context _context;
    private int _currentValue;
    private NumberPicker _picker;
    private String _title;
    private int _min;
    private int _max;

    public NumberPickerDialog(Context context, int initialValue)
    {
        _context = context;
        _currentValue = initialValue;
        _title = "Select Value";
        _min = 0;
        _max = 9999;
    }

    public override Dialog OnCreateDialog(Bundle savedState)
    {
        var inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
        View view = inflater.Inflate(Resource.Layout.dialog_numberpicker, null);

        _picker = view.FindViewById<NumberPicker>(Resource.Id.NumberPicker);
        _picker.MinValue = _min;
        _picker.MaxValue = _max;
        // With wrapping off, scrolling stops at the ends of the range instead of going from the
        // maximum back to the minimum.
        _picker.WrapSelectorWheel = false;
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
            // Value changes only here, so cancelling keeps the last confirmed or initial value.
            _currentValue = _picker.Value;
            if (OnConfirm != null)
            {
                OnConfirm(this, new NumberPickerDialogEventArgs(_currentValue));
            }
        });

        return builder.Create();
    }

    /// <summary>
    /// Changes only the stored value; a picker already shown is not moved.
    /// </summary>
    public void Update(int value)
    {
        _currentValue = value;
    }

    public int Value
    {
        get
        {
            return _currentValue;
        }
    }

    public String Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
        }
    }

    public int MinValue
    {
        set
        {
            _min = value;
        }
    }

    public int MaxValue
    {
        set
        {
            _max = value;
        }
    }

    private void UpdateUI()
    {
        _picker.Value = _currentValue;
    }
}
} //namespace
