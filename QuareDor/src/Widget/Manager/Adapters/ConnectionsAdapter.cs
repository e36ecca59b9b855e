/*
 * Flattens an array of connections into a sectioned list. The constructor sorts the connections by
 * last name and inserts a header item before the first connection of each new initial. Android's
 * list view then reads that single flat list through Count, the indexer and GetView. Headers and
 * connections share one position space, so positions count headers too.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Manager.ListRows;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareDor.Widget.Manager.Adapters
{
    public class ConnectionsAdapter : BaseAdapter<MelveDor.Client.v1.Model.Connection>
    {
        private Activity context;
        private IList<string> _sections;
        /// <summary>
        /// One entry per visible row, with headers and connections interleaved; every
        /// position-based member indexes this list.
        /// </summary>
        private IList<ListRowItem<string, MelveDor.Client.v1.Model.Connection>> _items;

        public ConnectionsAdapter(Activity context, MelveDor.Client.v1.Model.Connection[] items) : base()
        {
            this.context = context;
            _items = new List<ListRowItem<string, MelveDor.Client.v1.Model.Connection>>();
            _sections = new List<string>();


            // Sorting first, by ordinal so that case is never interleaved, makes each initial's rows
            // contiguous, so one header per letter lands directly above its group.
            var sorted = items.OrderBy(x => x.Account.LastName, StringComparer.Ordinal).ToArray();

            foreach (var item in sorted)
            {
                // The first character is taken as it is, with no case change, so "A" and "a"
                // become separate sections, and an empty LastName makes Substring throw. For
                // example, "Bx", "ax" and "Ax" sort ordinally to "Ax", "Bx", "ax" and yield header
                // A, Ax, header B, Bx, header a, ax.
                string header = item.Account.LastName.Substring(0, 1);
                if (!_sections.Contains(header))
                {
                    _sections.Add(header);
                    _items.Add(new ListRowItem<string, MelveDor.Client.v1.Model.Connection>(header));
                }

                _items.Add(new ListRowItem<string, MelveDor.Client.v1.Model.Connection>(item));
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override MelveDor.Client.v1.Model.Connection this[int position] => _items[position].RowData;

        public override int Count => _items.Count;

        /// <summary>
        /// No view is reused: convertView is ignored and a new header or account row is built on
        /// each call.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            IListRow view;
            if (_items[position].Type == ListRowType.Header)
            {
                view = new ConnectionHeaderListRow(context);
                view.SetContent(_items[position].HeaderData);
            }
            else
            {
                view = new ConnectionAccountListRow(context);
                view.SetContent(_items[position].RowData);
            }

            return view as View;
        }

        public ListRowItem<string, MelveDor.Client.v1.Model.Connection> GetRowItemAtPosition(int position)
        {
            return _items[position];
        }

    }
}
