using Android.Text;
using Android.Widget;

namespace DalraNix.Extensions;

public static class TextViewExtensions
{
    /// <summary>
    /// Shows HTML markup as styled text.
    /// </summary>
    public static void SetHtml (this TextView textView, string html)
    {
        textView.TextFormatted = Html.FromHtml (html);
    }
}
