/*
 * Wraps each booking in a list row item and renders every position as a member email row, built
 * from the booking's account and a number that counts from 1. RemoveMember deletes a row by index
 * and tells the list to redraw, so the numbers and positions of later rows shift up.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Manager.ListRows;
using System;
using System.Collections.Generic;

namespace QuareDor.Widget.Manager.Adapters
{
    /// <summary>
    /// Attendee list of bookings, each shown with its account and a running number.
    /// </summary>
    public class MembersListAdapter : BaseAdapter<Booking>
    {
        private Activity _context;

        private IList<ListRowItem<Booking>> _items;

        public MembersListAdapter(Activity context, Booking[] bookings) : base()
        {
            _context = context;

            _items = new List<ListRowItem<Booking>>();
            
            foreach (var booking in bookings)
            {
                _items.Add(new ListRowItem<Booking>(booking));
            }
        }

        public override long GetItemId(int position)
        {
            // Ids are just positions, so after RemoveMember every row below the removed one takes
            // over its predecessor's id.
            return position;
        }

        public override Booking this[int position] => _items[position].RowData;

        public override int Count => _items.Count;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            IListRow view;
            // A new row is built on each call; convertView is not reused.
            view = new MemberEmailListRow(_context);
            // Index is position plus one, so the first row shows 1; after a removal the rows below
            // renumber on redraw and close the gap.
            view.SetContent(new MemberEmailListRow.MemberEmailItem()
            {
                Account = _items[position].RowData.Account,
                Index = position + 1
            });

            return view as View;
        }

        public ListRowItem<Booking> GetRowItemAtPosition(int position)
        {
            return _items[position];
        }

        /// <summary>
        /// Returns false and changes nothing for an out-of-range index; otherwise removes that row
        /// and refreshes the list.
        /// </summary>
        public bool RemoveMember(int index)
        {
            bool found = false;

            if (index >= 0 && index < _items.Count)
            {
                _items.RemoveAt(index);
                // Without this notification the attached list would not learn that Count dropped
                // and would keep showing the removed row.
                NotifyDataSetChanged();
                found = true;
            }

            return found;
        }

    }
}
