using Android.Content;
using Android.Util;

namespace DalraNix.Widgets;

/// <summary>
/// A tappable row with an optional icon, a label and an optional second text.
/// </summary>
public class ActionButton : _BaseCompoundView
{
    public ActionButton (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }

    public void SetContent (string text)
    {
        SetText (text);
    }

    /// <summary>
    /// A null detail shows the label alone.
    /// </summary>
    public void SetContent (string text, string detail)
    {
        SetText (text);
        ShowValue (detail);
    }

    public void SetContent (string text, int iconResId)
    {
        SetText (text);
        SetImage (iconResId);
    }

    public void SetText (string text)
    {
        _label.Text = text;
    }

    public void SetImage (int iconResId)
    {
        ShowIcon (iconResId);
    }
}
