/*
 * A numbered list row for a member account. It shows the item's index, the account's full name and
 * a red-tinted edit icon, taking its data from the nested MemberEmailItem.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using DalraNix.Widgets;
using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Manager.ListRows
{
    public class MemberEmailListRow : RelativeLayout, IListRow
    {
        public MemberEmailListRow(Context context) : base(context)
        {
            Init();
        }

        internal void Init()
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.Rows_MemberEmail, this);
        }

        public void SetContent(object content)
        {
            var item = (MemberEmailItem)content;

            var txtIndex = FindViewById<TextView>(Resource.Id.txtIndex);
            // An index of 3 is shown as "3."; the index is displayed as given, not derived from
            // the row's position.
            txtIndex.Text = string.Format("{0}.", item.Index);

            var txtFullName = FindViewById<TextView>(Resource.Id.txtRowManagerMemberEmailFullName);
            // String.Join treats a null name part as empty, so a missing last name leaves a
            // trailing space.
            txtFullName.Text = string.Join(" ", new string[] { item.Account.FirstName, item.Account.LastName });

            var btnShowDetail = FindViewById<ImageView>(Resource.Id.btnShowDetail);
            btnShowDetail.SetImageResource(Resource.Drawable.ic_edit);
            btnShowDetail.SetColorFilter(Resources.GetColor(Resource.Color.StarkColorRed2));
            btnShowDetail.Visibility = ViewStates.Visible;
        }

        public class MemberEmailItem
        {
            public MelveDor.Client.v1.Model.Account Account { get; set; }
            public int Index { get; set; }
        }
    }
}
