/*
 * A list row that inflates a header layout into itself and shows the string it is given as the
 * header text.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Manager.ListRows
{
    public class ConnectionHeaderListRow : RelativeLayout, IListRow
    {
        public ConnectionHeaderListRow(Context context) : base(context)
        {
            Init();
        }

        internal void Init()
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.Rows_AddNewAccountToConnectionHeader, this);
        }

        public void SetContent(object content)
        {
            // Content must be a string or null; any other type throws an invalid cast.
            var text = (string)content;
            var txtHeader = FindViewById<TextView>(Resource.Id.txtHeader);
            txtHeader.Text = text;
        }
    }
}
