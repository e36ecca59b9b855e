/*
 * Lists owner entities one row each, in the order given, and renders every row with a new
 * OwnerListRow.
 */
using Android.App;
using Android.Content;
using Android.Views;
using MelveDor.Client.v1.Model.Payments;
using DalraNix.Widgets.Adapters;
using DalraNix.Widgets.ListRows;
using QuareDor.Widget.Manager.ListRows;
using System.Collections.Generic;

namespace QuareDor.Widget.Manager.Adapters
{
    public class OwnersAdapter : _BaseAdapter<IndividualEntity>
    {
        Activity _context;

        public OwnersAdapter(Activity context, IList<IndividualEntity> items)
        {
            _context = context;

            // _items is declared in the base type; the constructor replaces it with a fresh list,
            // so the adapter starts with exactly one item per entity.
            _items = new List<ListRowItem<IndividualEntity>>();
            foreach (var item in items)
                _items.Add(new ListRowItem<IndividualEntity>(item));
        }

        public override IndividualEntity this[int position] => _items[position].RowData;

        public override int Count => _items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is built on each call; convertView is not reused.
            IListRow view = new OwnerListRow(_context);
            view.SetContent(_items[position].RowData);
            return view as View;
        }
    }
}
