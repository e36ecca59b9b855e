/*
 * Lets validation read a view's current value as a plain object.
 */
namespace TelraZo.UI.Validation
{
    public interface IValidatedView
    {
        object GetValue();
    }
}
