using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DalraNix.Widgets;

/// <summary>
/// A bar with one message, shown and hidden by the screen.
/// </summary>
public class NotificationBar : LinearLayout
{
    private readonly TextView _message;

    public NotificationBar (Context context, IAttributeSet attrs) : base (context, attrs)
    {
        _message = new TextView (context);
        AddView (_message);
    }

    public void SetMessage (string message)
    {
        _message.Text = message;
    }

    public void Show ()
    {
        Visibility = ViewStates.Visible;
    }

    public void Hide ()
    {
        Visibility = ViewStates.Gone;
    }
}
