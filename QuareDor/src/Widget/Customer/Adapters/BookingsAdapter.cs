/*
 * Turns a booking array into one flat list for an Android list view in which each new session
 * start date adds a header row before that date's first booking. The constructor does all the
 * grouping once, and GetView builds a header row or a booking row for each position.
 * GetRowItemAtPosition hands the raw item to callers so they can tell headers from bookings.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Customer.ListRows;

namespace QuareDor.Widget.Customer.Adapters
{
    public class BookingsAdapter : BaseAdapter<Booking>
    {
        Activity context;

        /// <summary>
        /// Dates that already have a header, in the order they first appear; only the Date part is
        /// used, so times on the same day share one header.
        /// </summary>
        IList<DateTime> _sections;
        IList<ListRowItem<DateTime, Booking>> _items;
        public BookingsAdapter(Activity context, Booking[] items) : base()
        {
			this.context = context;

            _items = new List<ListRowItem<DateTime, Booking>>();
            _sections = new List<DateTime>();

            foreach (var item in items)
            {
                // Grouping is by first appearance, not by sorting: for bookings on Mon, Mon, Tue
                // the list is header Mon, b1, b2, header Tue, b3 (Count 5), but for Mon, Tue, Mon
                // the second Mon booking follows the Tue section with no new header.
                if (!_sections.Contains(item.Session.Start.Date))
                {
                    _sections.Add(item.Session.Start.Date);
                    _items.Add(new ListRowItem<DateTime, Booking>(item.Session.Start.Date));
                }

                _items.Add(new ListRowItem<DateTime, Booking>(item));
            }
        }

		public override long GetItemId(int position)
		{
			// The id is just the position, so it changes whenever rows are added or removed.
			return position;
		}

        /// <summary>
        /// Positions count header rows too; use GetRowItemAtPosition to check the item type before
        /// relying on the booking returned here.
        /// </summary>
        public override Booking this[int position]
		{
			get {
                return _items[position].RowData;
            }
        }

		public override int Count
		{
			get { return _items.Count; }
		}

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is created on every call, and convertView is not reused.
            IListRow view;
            if (_items[position].Type == ListRowType.Header)
            {
				view = new HeaderListRow(context);
				view.SetContent(_items[position].HeaderData);
			}
            else
            {
				view = new BookingListRow(context);
				view.SetContent(_items[position].RowData);
			}

			return (View)view;
        }

        public ListRowItem<DateTime, Booking> GetRowItemAtPosition(int position)
        {
            return _items[position];
        }
    }
}
