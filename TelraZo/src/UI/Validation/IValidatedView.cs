/*
 * Lets a validated view report its current value as an object.
 */
namespace TelraZo.UI.Validation
{
    public interface IValidatedView
    {
        object GetValue();
    }
}
