/*
 * Books a session for a given account using a registration method, or cancels a booking by its
 * numeric ID.
 */
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using System.Threading.Tasks;

namespace TelraZo.Services
{
    public interface IBookingService
    {
        Task<Booking> BookSession(string sessionID, long accountID, RegistrationTypes regMethod);
        Task<Booking> CancelBooking(long bookingId);
    }
}
