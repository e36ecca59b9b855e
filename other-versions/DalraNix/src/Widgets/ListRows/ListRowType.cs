/*
 * Tells list rows apart: a header row or a content row.
 */
namespace DalraNix.Widgets.ListRows
{
    public enum ListRowType
    {
        Header,
        Content
    }
}
