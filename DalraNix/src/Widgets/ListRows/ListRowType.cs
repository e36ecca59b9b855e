namespace DalraNix.Widgets.ListRows;

/// <summary>
/// Row kinds, so headers and content rows can be told apart.
/// </summary>
public enum ListRowType
{
    Header,
    Content,
    // Content rows as the bookings and members screens name them.
    Item = Content,
    Account = Content
}
