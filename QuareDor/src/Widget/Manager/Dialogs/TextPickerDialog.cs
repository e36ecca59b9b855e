/*
 * Text choice dialog built on a NumberPicker whose positions, 0 to the last index, display the
 * strings of a values array. The chosen string is held as the current value: UpdateUI looks up its
 * position in the array to place the picker, and OK reads the string at the picker's position,
 * re-places the picker and raises OnConfirm with the string and position. SetValues swaps the
 * array on a picker that already exists, so it works only after OnCreateDialog has run.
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
public class TextPickerDialogEventArgs : EventArgs
{
    private String _value;

    public TextPickerDialogEventArgs(String value, int index)
    {
        _value = value;
        Index = index;
    }

    public String Value
    {
        get
        {
            return _value;
        }
    }

    public int Index { get; private set; }
}

public class TextPickerDialog : DialogFragment
{
    public delegate void TextPickerEventHandler(object sender, TextPickerDialogEventArgs e);
    public event TextPickerEventHandler OnConfirm;
    public event EventHandler OnDismissed;

    private readonly Context _context;
    private String _currentValue;
    private NumberPicker _picker;
    private String _title;
    private int _min;
    private int _max;
    private String[] _values;

    public TextPickerDialog(Context context, String[] values, String initialValue)
    {
        _context = context;
        _currentValue = initialValue;
        _title = "Select Value";
        _min = 0;
        _max = 9999;
        _values = values;
    }

    public void SetValues(String[] values)
    {
        _values = values;
        // Cleared first so that the range never exceeds the values shown while it changes.
        _picker.SetDisplayedValues(null);
        _picker.MaxValue = _values.Length - 1;
        _picker.SetDisplayedValues(_values);
        UpdateUI();
    }

    public override Dialog OnCreateDialog(Bundle savedState)
    {
        var inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
        View view = inflater.Inflate(Resource.Layout.dialog_textpicker, null);

        _picker = view.FindViewById<NumberPicker>(Resource.Id.NumberPicker);
        _picker.MinValue = 0;
        _picker.MaxValue = _values.Length - 1;
        _picker.WrapSelectorWheel = false;
        _picker.SetDisplayedValues(_values);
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
            // With duplicate strings, UpdateUI moves the picker to the first match, so the index
            // sent with the event is that of the first copy; for values a, b, a and position 2 the
            // event carries a and 0.
            _currentValue = GetStringForPosition(_picker.Value);
            UpdateUI();
            if (OnConfirm != null)
            {
                OnConfirm(this, new TextPickerDialogEventArgs(_currentValue, _picker.Value));
            }
        });

        return builder.Create();
    }

    public void Update(String value)
    {
        _currentValue = value;
    }

    public String Value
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

    private void UpdateUI()
    {
        // GetPositionForString starts at -1, so adding 1 turns its count into the array index; for
        // values a, b, c the string b yields 0 and then position 1.
        _picker.Value = GetPositionForString(_currentValue) + 1;
    }

    private String GetStringForPosition(int i)
    {
        return _values[i];
    }

    private int GetPositionForString(String s)
    {
        int pos = -1;

        // A string that is not found leaves the count at the last index, so UpdateUI asks for
        // position Length, one past the last.
        foreach (var val in _values)
        {
            if (val.Equals(s))
                break;

            pos++;
        }

        return pos;
    }
}
} //namespace
