using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace DalraNix.Widgets;

/// <summary>
/// A ListView that tells when it has been scrolled far enough to show its last row, so callers
/// can load the next page.
/// </summary>
public class AdvancedListView : ListView
{
    /// <summary>
    /// Raised on every scroll that shows the last row, so it can fire again before a new page
    /// arrives.
    /// </summary>
    public event EventHandler OnScrolledToBottom;

    public AdvancedListView (Context context, IAttributeSet attrs) : base (context, attrs)
    {
        Scroll += (sender, e) => {
            if (e.TotalItemCount > 0 && e.FirstVisibleItem + e.VisibleItemCount >= e.TotalItemCount) {
                OnScrolledToBottom?.Invoke (this, EventArgs.Empty);
            }
        };
    }
}
