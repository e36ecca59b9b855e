using Android.Content;
using Android.Util;

namespace DalraNix.Widgets;

/// <summary>
/// A label with its value beside it.
/// </summary>
public class TextViewWithData : _BaseCompoundView
{
    public TextViewWithData (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }

    public void SetContent (string label, string value)
    {
        _label.Text = label;
        ShowValue (value);
    }
}
