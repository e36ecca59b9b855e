using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DalraNix.Widgets;

/// <summary>
/// A row of an icon, a label and a value built in code; each widget shows the parts it uses, and
/// the icon and value stay hidden until they are set.
/// </summary>
public abstract class _BaseCompoundView : LinearLayout
{
    protected readonly ImageView _icon;
    protected readonly TextView _label;
    protected readonly TextView _value;

    protected _BaseCompoundView (Context context, IAttributeSet attrs) : base (context, attrs)
    {
        _icon = new ImageView (context) { Visibility = ViewStates.Gone };
        _label = new TextView (context);
        _value = new TextView (context) { Visibility = ViewStates.Gone };

        AddView (_icon);
        AddView (_label);
        AddView (_value);
    }

    protected void ShowIcon (int resId)
    {
        _icon.SetImageResource (resId);
        _icon.Visibility = resId == 0 ? ViewStates.Gone : ViewStates.Visible;
    }

    /// <summary>
    /// A null or empty value hides the value text.
    /// </summary>
    protected void ShowValue (string value)
    {
        _value.Text = value;
        _value.Visibility = string.IsNullOrEmpty (value) ? ViewStates.Gone : ViewStates.Visible;
    }
}
