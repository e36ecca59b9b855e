namespace DalraNix.Widgets.ListRows;

/// <summary>
/// One row of an adapter: its data and its kind.
/// </summary>
public class ListRowItem<T>
{
    public ListRowItem (T rowData)
    {
        RowData = rowData;
        Type = ListRowType.Content;
    }

    protected ListRowItem ()
    {
    }

    public T RowData { get; protected set; }

    public ListRowType Type { get; protected set; }
}

/// <summary>
/// A row of a list with section headers: either a header with its data or a content row.
/// </summary>
public class ListRowItem<THeader, T> : ListRowItem<T>
{
    public ListRowItem (THeader headerData)
    {
        HeaderData = headerData;
        Type = ListRowType.Header;
    }

    public ListRowItem (T rowData) : base (rowData)
    {
    }

    public THeader HeaderData { get; private set; }
}
