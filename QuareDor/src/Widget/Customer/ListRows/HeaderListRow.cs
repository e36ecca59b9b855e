/*
 * Shows a date as a section header row. The constructor inflates the header layout into this view,
 * and SetContent writes the weekday name followed by the date text.
 */
using System;
using DalraNix.Widgets.ListRows;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.App;

namespace QuareDor.Widget.Customer.ListRows
{
    public class HeaderListRow : RelativeLayout, IListRow
    {
        public HeaderListRow(Context context)
            : base(context)
        {
            Init();
        }

        internal void Init()
        {
            LayoutInflater.From(base.Context).Inflate(Resource.Layout.customer_header_listrow, this);
        }

        public void SetContent(object content)
        {
            // Unboxing throws for null or for content that is not a boxed DateTime.
            DateTime date = (DateTime)content;

            TextView txtView;
            // day name
            txtView = FindViewById<TextView>(Resource.Id.header_date);
            // "dddd" gives the full day name in the current culture, so a Monday yields "Monday, "
            // followed by the GetDateString text.
            txtView.Text = string.Format("{0}, {1}", date.ToString("dddd"), TelraZo.UI.Strings.GetDateString(date, false));
        }
    }
}
