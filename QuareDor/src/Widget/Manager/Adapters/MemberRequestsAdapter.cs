/*
 * Shows pending member requests, one row per connection in input order. Each row's approve and
 * ignore actions are relayed to this adapter's own events with the row's connection attached. The
 * list owner subscribes to OnApproved and OnIgnored, and each GetView call builds a fresh row and
 * wires both handlers to it.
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
    public class MemberRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Public field backing the read-only Connection property; both return the same object.
        /// </summary>
        public Connection _connection;

        public MemberRequestEventArgs(Connection connection)
        {
            _connection = connection;
        }

        public Connection Connection { get => _connection; }
    }

    public class MemberRequestsAdapter : BaseAdapter<Connection>
    {
        public delegate void MemberRequestEventHandler(object sender, MemberRequestEventArgs e);
        public event MemberRequestEventHandler OnApproved;
        public event MemberRequestEventHandler OnIgnored;

        private Activity _context;
        private IList<ListRowItem<Connection>> _items;

        public MemberRequestsAdapter(Activity context, Connection[] connections) : base()
        {
            _context = context;

            _items = new List<ListRowItem<Connection>>();
            foreach (var connection in connections)
            {
                _items.Add(new ListRowItem<Connection>(connection));
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Connection this[int position] => _items[position].RowData;

        public override int Count => _items.Count;

        /// <summary>
        /// convertView is ignored, so every call builds a new row and attaches new handlers to it.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            IListRow view = new MemberRequestListRow(_context);
            view.SetContent(_items[position].RowData);

            (view as MemberRequestListRow).OnApproved += (sender, e) =>
            {
                OnApproved?.Invoke(sender, new MemberRequestEventArgs(_items[position].RowData));
            };

            (view as MemberRequestListRow).OnIgnored += (sender, e) =>
            {
                OnIgnored?.Invoke(sender, new MemberRequestEventArgs(_items[position].RowData));
            };

            return view as View;
        }

        public ListRowItem<Connection> GetRowItemAtPosition(int position)
        {
            return _items[position];
        }

    }
}
