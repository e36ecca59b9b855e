using Android.Content;
using Android.Util;
using Android.Widget;

namespace DalraNix.Widgets;

/// <summary>
/// Shows how far through a series of steps the user is, as "step/total".
/// </summary>
public class ProgressBarView : LinearLayout
{
    private readonly TextView _steps;

    public ProgressBarView (Context context, IAttributeSet attrs) : base (context, attrs)
    {
        _steps = new TextView (context);
        AddView (_steps);
    }

    public void SetProgress (int step, int total)
    {
        _steps.Text = string.Format ("{0}/{1}", step, total);
    }
}
