/*
 * Lets a list row be filled with content of any type.
 */
namespace DalraNix.Widgets.ListRows
{
    public interface IListRow
    {
        void SetContent(object content);
    }
}
