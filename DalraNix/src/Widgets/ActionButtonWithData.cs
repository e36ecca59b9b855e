using Android.Content;
using Android.Util;

namespace DalraNix.Widgets;

/// <summary>
/// An ActionButton that also shows a data text, such as the chosen value, after its label.
/// </summary>
public class ActionButtonWithData : ActionButton
{
    public ActionButtonWithData (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }

    /// <summary>
    /// A null data shows the label alone.
    /// </summary>
    public void SetContent (string text, string data, int iconResId)
    {
        SetContent (text, iconResId);
        SetData (data);
    }

    public void SetData (string data)
    {
        ShowValue (data);
    }
}
