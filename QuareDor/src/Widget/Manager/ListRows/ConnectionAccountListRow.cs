/*
 * A list row that inflates its layout into itself and shows a connection's account name and email,
 * with the last name in bold.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using DalraNix.Extensions;
using DalraNix.Widgets.ListRows;

namespace QuareDor.Widget.Manager.ListRows
{
    public class ConnectionAccountListRow : RelativeLayout, IListRow
    {
        public ConnectionAccountListRow(Context context) : base(context)
        {
            Init();
        }

        internal void Init()
        {
            LayoutInflater.From(Context).Inflate(Resource.Layout.Rows_AddNewAccountToConnection, this);
        }

        public void SetContent(object content)
        {
            // Content must be a Connection with a non-null Account; any other object throws an
            // invalid cast.
            var connection = (MelveDor.Client.v1.Model.Connection)content;

            var txtView = FindViewById<TextView>(Resource.Id.txtFullName);
            // Produces markup of the form first name followed by the last name inside bold tags.
            txtView.SetHtml(string.Format("{0} <b>{1}</b>", connection.Account.FirstName, connection.Account.LastName));
            txtView = FindViewById<TextView>(Resource.Id.txtEmail);
            txtView.Text = connection.Account.Email;
        }
    }
}
