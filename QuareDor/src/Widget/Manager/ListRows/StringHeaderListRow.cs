/*
 * Section header row that shows the ToString text of any content in its title label.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Manager.ListRows
{
public class StringHeaderListRow : RelativeLayout, IListRow
{
    public StringHeaderListRow(Context context)
        : base(context)
    {
        Init();
    }

    internal void Init()
    {
        LayoutInflater.From(Context).Inflate(Resource.Layout.row_header, this);
    }

    public void SetContent(Object content)
    {
        var lbl = FindViewById<TextView>(Resource.Id.HeaderTitle);
        // Null content throws a NullReferenceException here, because ToString is called on it.
        lbl.Text = content.ToString();
    }

}
} //namespace
