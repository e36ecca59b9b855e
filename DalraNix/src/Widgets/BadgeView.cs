using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DalraNix.Widgets;

/// <summary>
/// A small count shown over an icon.
/// </summary>
public class BadgeView : TextView
{
    public BadgeView (Context context) : base (context)
    {
    }

    public BadgeView (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }

    /// <summary>
    /// Null leaves the badge empty; a count also shows a badge that was hidden.
    /// </summary>
    public void SetCount (int? count)
    {
        Text = count?.ToString ();
        if (count != null)
            Visibility = ViewStates.Visible;
    }
}
