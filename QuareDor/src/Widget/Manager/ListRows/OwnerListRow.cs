/*
 * List row that writes an IndividualEntity's first and last name, joined by a space, to the label
 * with the SessionNameText id; the content is cast, so any other type throws.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model.Payments;
using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Manager.ListRows
{
public class OwnerListRow : RelativeLayout, IListRow
{
    public OwnerListRow(Context context)
        : base(context)
    {
        LayoutInflater.From(Context).Inflate(Resource.Layout.row_owner, this);
    }

    public void SetContent(Object content)
    {
        var owner = (IndividualEntity)content;

        var lbl = FindViewById<TextView>(Resource.Id.SessionNameText);
        lbl.Text = owner.Firstname + " " + owner.Lastname;
    }
}
} //namespace
