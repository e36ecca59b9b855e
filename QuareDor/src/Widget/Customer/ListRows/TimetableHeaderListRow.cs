/*
 * List row that shows a day header in a timetable: the weekday name and a formatted date and, for
 * collapsible headers, a class count and an arrow that points up when open and down when closed.
 * The constructor inflates the layout into the row itself, and SetContent fills in those views
 * from a ListRowHeaderData passed in as an object.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using QuareDor.Widget;

namespace QuareDor.Widget.Customer.ListRows
{
	public class TimetableHeaderListRow : RelativeLayout, DalraNix.Widgets.ListRows.IListRow
    {
		public class ListRowHeaderData
		{
			public DateTime Date { get; set;}
			public int SessionCount { get; set; }
			public bool IsOpen { get; set; }

			public bool IsCollapsable { get; set; }
		}

		public TimetableHeaderListRow(Context context) : base(context)
		{
			Init();
		}

		internal void Init()
		{
			LayoutInflater.From(Context).Inflate(Resource.Layout.TimetableHeaderListRow, this);
		}

		public void SetContent(object content)
		{
			// content must be a ListRowHeaderData; any other type throws InvalidCastException.
			var data = (ListRowHeaderData)content;
			var tv = FindViewById<TextView>(Resource.Id.valueText);
			tv.Text = string.Format("{0}, {1}", data.Date.ToString("dddd"), TelraZo.UI.Strings.GetDateString((DateTimeOffset)data.Date, false));
			if(data.IsCollapsable)
			{
				tv = FindViewById<TextView>(Resource.Id.sessionCountText);
				tv.Text = string.Format("classes {0}", data.SessionCount);
				var img = FindViewById<ImageView>(Resource.Id.dropDownIcon);
				if (data.IsOpen)
					img.SetImageResource(Resource.Drawable.arrow_up);
				else
					img.SetImageResource(Resource.Drawable.arrow_down);
			}
			else
			{
				// Headers that cannot collapse hide the count and the arrow with Gone, so those
				// views take up no space.
				tv = FindViewById<TextView>(Resource.Id.sessionCountText);
				tv.Visibility = ViewStates.Gone;
				var img = FindViewById<ImageView>(Resource.Id.dropDownIcon);
				img.Visibility = ViewStates.Gone;
			}
		}
	}
}
