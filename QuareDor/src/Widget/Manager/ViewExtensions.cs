/*
 * Copies a view group's direct children, in index order, into a new list. Grandchildren are not
 * included, and an empty group gives an empty list.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace QuareDor.Widget.Manager
{
    public static class ViewExtensions
    {
        public static IList<View> GetViewChildren(this ViewGroup group)
        {
            IList<View> children = new List<View>();

            for (int i = 0; i < group.ChildCount; i++)
            {
                children.Add(group.GetChildAt(i));
            }

            return children;
        }
    }
}
