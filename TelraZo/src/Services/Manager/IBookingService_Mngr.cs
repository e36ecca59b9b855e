namespace TelraZo.Services.Manager
{
    /// <summary>
    /// Booking and cancelling for a manager; nothing beyond the shared booking service.
    /// </summary>
    public interface IBookingService_Mngr : IBookingService
    {
    }
}
