using System.Collections.Generic;
using Android.App;
using Android.Widget;

namespace DalraNix.Widgets.ListRows;

/// <summary>
/// A drawer menu row: an icon and a label from a KeyValuePair of label and icon resource.
/// </summary>
public class MenuListRow : LinearLayout, IListRow
{
    public MenuListRow (Activity context) : base (context)
    {
        context.LayoutInflater.Inflate (Resource.Layout.listrow_menu, this);
    }

    public void SetContent (object content)
    {
        var item = (KeyValuePair<string, int>)content;

        FindViewById<TextView> (Resource.Id.listrow_menu_label).Text = item.Key;
        FindViewById<ImageView> (Resource.Id.listrow_menu_icon).SetImageResource (item.Value);
    }
}
