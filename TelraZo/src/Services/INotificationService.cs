namespace TelraZo.Services
{
    /// <summary>
    /// Common base of the customer and manager notification services.
    /// </summary>
    public interface INotificationService
    {
    }
}
