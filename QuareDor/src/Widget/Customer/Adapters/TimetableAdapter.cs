/*
 * Turns a flat list of sessions into list rows grouped by local calendar day. The constructor
 * sorts the sessions by start time and inserts, before each day's group, a header carrying that
 * day's date and session count. GetView draws headers and session rows, pairing each session with
 * the member's booking for it, or null when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Customer.ListRows;

namespace QuareDor.Widget.Customer.Adapters
{
    /// <summary>
    /// A gym's sessions under a header for each day, each marked with the member's booking.
    /// </summary>
    public class TimetableAdapter : BaseAdapter<Session>
    {
        Activity _context;
        /// <summary>
        /// Headers and sessions in display order; list positions index this list directly.
        /// </summary>
        IList<ListRowItem<TimetableHeaderListRow.ListRowHeaderData, Session>> _items;
        IList<Booking> _bookings;

        public TimetableAdapter(Activity context, IList<Session> sessions, IList<Booking> bookings)
        {
            _context = context;
            _bookings = bookings;
            _items = new List<ListRowItem<TimetableHeaderListRow.ListRowHeaderData, Session>>();

            // Sorting happens before grouping, and GroupBy keeps first-seen order, so days come
            // out ascending and sessions within each day by start time. Grouping uses the local
            // date of each start, so a session is placed under its local day even where that
            // differs from its UTC date.
            foreach (var day in sessions.OrderBy(s => s.Start).GroupBy(s => s.Start.LocalDateTime.Date))
            {
                // For example, three sessions on one day give a header with SessionCount 3
                // followed by three rows, taking four positions in all.
                _items.Add(new ListRowItem<TimetableHeaderListRow.ListRowHeaderData, Session>(new TimetableHeaderListRow.ListRowHeaderData { Date = day.Key, SessionCount = day.Count() }));
                foreach (var session in day)
                    _items.Add(new ListRowItem<TimetableHeaderListRow.ListRowHeaderData, Session>(session));
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Null for a day's header.
        /// </summary>
        public override Session this[int position] => _items[position].RowData;

        public override int Count => _items.Count;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = _items[position];
            if (item.Type == ListRowType.Header)
            {
                var header = new TimetableHeaderListRow(_context);
                header.SetContent(item.HeaderData);
                return header;
            }

            var row = new TimetableListRow(_context);
            // The booking is matched by session id; when none matches, null is passed to the row.
            row.SetContent(item.RowData, _bookings.FirstOrDefault(b => b.Session.Id == item.RowData.Id));
            return row;
        }
    }
}
