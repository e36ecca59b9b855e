/*
 * Adapts an array of notifications to a list, wrapping each in a list row item and rendering it as
 * a notice row. The entries are fixed at construction; no method here adds or removes any.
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
using System.Collections.Generic;
using Notification = MelveDor.Client.v1.Model.Notification;

namespace QuareDor.Widget.Manager.Adapters
{
    /// <summary>
    /// One notice row per notification, in the order given.
    /// </summary>
    public class NoticesAdapter : BaseAdapter<Notification>
    {
        private Activity _context;

        private IList<ListRowItem<Notification>> _items;

        public NoticesAdapter(Activity context, Notification[] notifications) : base()
        {
            _context = context;

            _items = new List<ListRowItem<Notification>>();

            // An empty array gives an adapter with Count 0 and no rows.
            foreach (var notification in notifications)
            {
                _items.Add(new ListRowItem<Notification>(notification));
            }
        }

        public override long GetItemId(int position)
        {
            // Position doubles as the row id; since the list never changes, each id stays tied to
            // the same notification.
            return position;
        }

        public override Notification this[int position] => _items[position].RowData;

        public override int Count => _items.Count;

        /// <summary>
        /// Builds a new row per call without reusing convertView.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            IListRow view;
            view = new NoticeListRow(_context);
            view.SetContent(_items[position].RowData);

            return view as View;
        }

        public ListRowItem<Notification> GetRowItemAtPosition(int position)
        {
            // Returns the wrapper item rather than the notification, for callers that need the row
            // item itself.
            return _items[position];
        }
    }
}
