/*
 * Builds a member list with a letter header before the first member whose last name starts with
 * each letter, keeping the input order. List views read the flat list of headers and members
 * through Count, the indexer and GetView.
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
    public class MembersAdapter : BaseAdapter<Connection>
    {
        private Activity _context;

        private IList<string> _letters;
        private IList<ListRowItem<string, Connection>> _items;

        public MembersAdapter(Activity context, Connection[] connections) : base()
        {
            _context = context;

            _items = new List<ListRowItem<string, Connection>>();

            _letters = new List<string>();
            foreach (var connection in connections)
            {
                // The initial is upper-cased, so "a" and "A" share one header, and an empty
                // LastName makes Substring throw.
                string first = connection.Account.LastName.Substring(0, 1).ToUpper();
                // A header is added only the first time a letter is seen, so members stay under
                // their own letter's header only when the input is already grouped by initial. For
                // example, "Cx", "Dx", "cy" gives C, Cx, D, Dx, cy, which leaves cy under D.
                if (!_letters.Contains(first))
                {
                    _letters.Add(first);
                    _items.Add(new ListRowItem<string, Connection>(first));
                }

                _items.Add(new ListRowItem<string, Connection>(connection));
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Connection this[int position] => _items[position].RowData;

        public override int Count => _items.Count;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            IListRow view;
            if (_items[position].Type == ListRowType.Header)
            {
                view = new StringHeaderListRow(_context);
                view.SetContent(_items[position].HeaderData);
            }
            else
            {
                view = new MemberListRow(_context);
                view.SetContent(_items[position].RowData);
            }

            return view as View;
        }

        public ListRowItem<string, Connection> GetRowItemAtPosition(int position)
        {
            return _items[position];
        }
    }
}
