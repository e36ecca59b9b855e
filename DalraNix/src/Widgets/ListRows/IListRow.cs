/*
 * Contract for list row views that receive their data as object.
 */
namespace DalraNix.Widgets.ListRows;

public interface IListRow
{
    void SetContent (object content);
}
