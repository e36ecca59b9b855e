using Android.Content;
using Android.Util;

namespace DalraNix.Widgets;

/// <summary>
/// A label with the value chosen in a picker; the screen opens its picker on Click.
/// </summary>
public class PickerTextView : _BaseCompoundView
{
    public PickerTextView (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }

    public void SetContent (string label, string value)
    {
        _label.Text = label;
        SetText (value);
    }

    public void SetText (string value)
    {
        ShowValue (value);
    }

    public string GetText ()
    {
        return _value.Text;
    }
}
