/*
 * Manager booking service, adding nothing to BookingService beyond passing storage.
 */
namespace TelraZo.Services.Manager
{
    public class BookingService_Mngr : BookingService, IBookingService_Mngr
    {
        public BookingService_Mngr(IStorageService storage) : base(storage) { }
    }
}
