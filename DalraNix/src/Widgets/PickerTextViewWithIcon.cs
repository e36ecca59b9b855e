/*
 * Extends the picker row so the icon of the shared compound base can be set along with the label
 * and value.
 */
using Android.Content;
using Android.Util;

namespace DalraNix.Widgets;

/// <summary>
/// A PickerTextView with an icon before its label.
/// </summary>
public class PickerTextViewWithIcon : PickerTextView
{
    public PickerTextViewWithIcon (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }

    public void SetContent (string label, string value, int iconResId)
    {
        // The label and value are set first, then ShowIcon; an icon id of 0 keeps the icon hidden.
        SetContent (label, value);
        SetImage (iconResId);
    }

    public void SetImage (int iconResId)
    {
        ShowIcon (iconResId);
    }

    /// <summary>
    /// Changes only the label, leaving value and icon as they are.
    /// </summary>
    public void SetLabel (string label)
    {
        _label.Text = label;
    }
}
