using Android.Content;
using Android.Util;
using Android.Widget;

namespace DalraNix.Widgets;

/// <summary>
/// An image that shows an icon resource.
/// </summary>
public class IconImageView : ImageView
{
    public IconImageView (Context context, IAttributeSet attrs) : base (context, attrs)
    {
    }
}
