/*
 * Base adapter that keeps its rows as ListRowItem wrappers in _items, which a subclass must fill
 * before any method here is used.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using DalraNix.Widgets.ListRows;

namespace DalraNix.Widgets.Adapters;

public abstract class _BaseAdapter<R> : BaseAdapter<R>
{
    protected IList<ListRowItem<R>> _items;

    public ListRowItem<R> GetRowItemAtPosition (int position)
    {
        return _items [position];
    }

    /// <summary>
    /// None of these edits notify the list, so callers must call NotifyDataSetChanged for the
    /// change to show.
    /// </summary>
    public void Insert (int index, R item)
    {
        _items.Insert (index, new ListRowItem<R> (item));
    }

    public void Add (R item)
    {
        _items.Add (new ListRowItem<R> (item));
    }

    public void Replace (int index, R item)
    {
        // An index past the end is ignored instead of throwing, while a negative index still
        // throws.
        if (_items.Count > index) {
            _items [index] = new ListRowItem<R> (item);
        }
    }

    public IList<R> GetAllData ()
    {
        // Returns a new list of the unwrapped row data.
        return _items.Select (x => x.RowData).ToList ();
    }
}
