using Android.Content;
using Android.Util;
using Android.Widget;

namespace DalraNix.Widgets;

/// <summary>
/// The arrow image at the end of a list row.
/// </summary>
public class ArrowImage : ImageView
{
    public ArrowImage (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }
}
