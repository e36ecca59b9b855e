/*
 * A list row that shows a connection account's first name, last name and email in three separate
 * text views.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using DalraNix.Widgets;
using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Manager.ListRows
{
    public class MemberListRow : RelativeLayout, IListRow
    {
        public MemberListRow(Context context) : base(context)
        {
            Init();
        }

        internal void Init()
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.Rows_Member, this);
        }

        public void SetContent(object content)
        {
            // Content must be a Connection with its Account set, and other types throw an invalid
            // cast; the one text view variable is reused for each field.
            var connection = (MelveDor.Client.v1.Model.Connection)content;

            var txtView = FindViewById<TextView>(Resource.Id.txtFirstName);
            txtView.Text = connection.Account.FirstName;
            txtView = FindViewById<TextView>(Resource.Id.txtLastName);
            txtView.Text = connection.Account.LastName;
            txtView = FindViewById<TextView>(Resource.Id.txtEmail);
            txtView.Text = connection.Account.Email;
        }
    }
}
