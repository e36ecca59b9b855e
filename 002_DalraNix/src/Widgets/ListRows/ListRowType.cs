namespace DalraNix.Widgets.ListRows;

/// <summary>
/// Row kinds, so headers and content rows can be told apart.
/// </summary>
public enum ListRowType
{
    Header,
    Content
}
