using Android.Content;
using Android.Util;

namespace DalraNix.Widgets;

/// <summary>
/// A tappable label with an icon.
/// </summary>
public class IconButton : _BaseCompoundView
{
    public IconButton (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }

    public void SetContent (string text, int iconResId)
    {
        _label.Text = text;
        ShowIcon (iconResId);
    }
}
