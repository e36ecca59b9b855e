/*
 * Turns a string-to-int dictionary into menu rows. Each pair is wrapped in a ListRowItem in the
 * base list, and each row is drawn by a MenuListRow built from that pair.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using DalraNix.Widgets.ListRows;

namespace DalraNix.Widgets.Adapters;

public class MenuAdapter : _BaseAdapter<KeyValuePair<string, int>>
{

    private Activity _context;

    public MenuAdapter (Activity context, Dictionary<string, int> items)
    {
        _context = context;

        // Rows follow the dictionary's enumeration order.
        _items = new List<ListRowItem<KeyValuePair<string, int>>> ();
        foreach (KeyValuePair<string, int> pair in items) {
            _items.Add (new ListRowItem<KeyValuePair<string, int>> (pair));
        }
    }

    public override long GetItemId (int position)
    {
        return position;
    }

    public override KeyValuePair<string, int> this [int position]
    {
        get { return _items [position].RowData; }
    }

    public override int Count => _items.Count;

    public override View GetView (int position, View convertView, ViewGroup parent)
    {
        // The convertView argument is ignored and a new MenuListRow is built on every call. The
        // cast to View assumes that MenuListRow is a View.
        IListRow row = new MenuListRow (_context);
        row.SetContent (_items [position].RowData);

        return (View)row;
    }
}
