/*
 * Wraps each notification in a row item in input order and renders every position as a
 * MessageListRow, with no headers or per-type choice.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets.Adapters;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Customer.ListRows;

namespace QuareDor.Widget.Customer.Adapters
{
    public class MessagesAdapter : _BaseAdapter<Notification>
    {
        Activity _context;

        public MessagesAdapter(Activity context, Notification[] items) : base()
        {
            _context = context;

            // Fills the inherited item list with one entry per notification, so Count always
            // equals the length of the input array.
            _items = new List<ListRowItem<Notification>>();
            foreach (var item in items)
            {
                _items.Add(new ListRowItem<Notification>(item));
            }
        }

        public override long GetItemId(int position)
        {
            // The id is the position, so it is not tied to any particular notification.
            return position;
        }

        public override Notification this[int position]
        {
            get
            {
                return _items[position].RowData;
            }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            IListRow view;

            // A fresh MessageListRow is built on every call, convertView is ignored, and the row
            // gets the whole Notification to read from.
            view = new MessageListRow(_context);
            view.SetContent(_items[position].RowData);

            return (View)view;
        }
    }
}
