/*
 * Lists sessions one row each, in array order, and renders every row with a new SessionListRow;
 * positions double as item ids.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MelveDor.Client.v1.Model;
using DalraNix.Widgets.Adapters;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Manager.ListRows;
using System.Collections.Generic;

namespace QuareDor.Widget.Manager.Adapters
{
    public class SessionsAdapter : _BaseAdapter<Session>
    {
        private Activity _context;

        public SessionsAdapter(Activity context, Session[] items) : base()
        {
            _context = context;

            // The list declared in the base type is replaced with a fresh one holding one item per
            // session and no header rows, so Count equals the array length.
            _items = new List<ListRowItem<Session>>();
            foreach (var session in items)
            {
                _items.Add(new ListRowItem<Session>(session));
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Session this[int position] => _items[position].RowData;

        public override int Count => _items.Count;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is ignored, so each call builds its own row.
            IListRow view = new SessionListRow(_context);
            view.SetContent(_items[position].RowData);
            return view as View;
        }
    }
}
