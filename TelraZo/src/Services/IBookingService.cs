/*
 * Shared booking contract: book a session for an account with a registration method, or cancel by
 * booking id.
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
