/*
 * Supplies booking attendee rows to an Android list. The constructor wraps each booking in a
 * ListRowItem, keeping array order. GetView builds a fresh AttendeeListRow for a position, gives
 * it the booking and a one-based index, and relays the row's remove and email clicks as
 * RemoveAttendee and EmailAttendee. RemoveMember deletes an entry by zero-based index and notifies
 * the list. Item ids equal positions, so they shift after a removal.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Manager.ListRows;
using System.Collections.Generic;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;
using MelveDor.Api;
using MelveDor.Api.Constants;
using AndroidX;
using AndroidX.AppCompat.View.Menu;
using AndroidX.AppCompat.Widget;
using Android.Graphics.Drawables;
using Android.Views.Accessibility;

namespace QuareDor.Widget.Manager.Adapters
{
    public class AttendeeAdapter : BaseAdapter<MelveDor.Client.v1.Model.Booking>
    {
        /// <summary>
        /// Used as the context for every row the adapter creates.
        /// </summary>
        Activity _context;
        IList<ListRowItem<MelveDor.Client.v1.Model.Booking>> _items;

        public event System.EventHandler<AttendeeEventArgs> RemoveAttendee;
        public event System.EventHandler<AttendeeEventArgs> EmailAttendee;

        public AttendeeAdapter(
            Activity context,
            MelveDor.Client.v1.Model.Booking[] bookings)
            : base()
        {
            _context = context;

            // A null bookings array throws NullReferenceException in the foreach.
            _items = new List<ListRowItem<MelveDor.Client.v1.Model.Booking>>();
            foreach (MelveDor.Client.v1.Model.Booking booking in bookings)
                _items.Add(new ListRowItem<MelveDor.Client.v1.Model.Booking>(booking));
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so after RemoveMember the items below take over lower
            // ids.
            return position;
        }

        public override MelveDor.Client.v1.Model.Booking this[int position]
        {
            get { return _items[position].RowData; }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is ignored and a new row is built on every call. The click handlers
            // below are therefore attached to a fresh row each time, not stacked on a recycled
            // one.
            AttendeeListRow row = new AttendeeListRow(_context);
            row.SetContent(new AttendeeListRow.AttendeeItem()
            {
                Booking = _items[position].RowData,
                Index = position + 1
            });

            row.RemoveClicked += (object sender, AttendeeRowEventArgs e) =>
            {
                // Forwards the booking and the row index exactly as the row reported them.
                RemoveAttendee?.Invoke(this, new AttendeeEventArgs(e.Booking, e.RowIndex));
            };

            row.EmailClicked += (object sender, AttendeeRowEventArgs e) =>
            {
                EmailAttendee?.Invoke(this, new AttendeeEventArgs(e.Booking, e.RowIndex));
            };

            return row;
        }

        public ListRowItem<MelveDor.Client.v1.Model.Booking> GetRowItemAtPosition(int position)
        {
            return _items[position];
        }

        public bool RemoveMember(int index)
        {
            var success = false;

            // An out-of-range index returns false, without changing the list or notifying it.
            if (index >= 0 && index < _items.Count)
            {
                _items.RemoveAt(index);
                // Makes the list ask for views again, so GetView renumbers the remaining rows.
                NotifyDataSetChanged();
                success = true;
            }

            return success;
        }
    }

    /// <summary>
    /// Carries the booking and index that AttendeeAdapter relays from a row click.
    /// </summary>
    public class AttendeeEventArgs : System.EventArgs
    {
        public MelveDor.Client.v1.Model.Booking Booking { get; private set; }
        public int Index { get; private set; }

        public AttendeeEventArgs(MelveDor.Client.v1.Model.Booking booking, int index)
        {
            Booking = booking;
            Index = index;
        }
    }
}
