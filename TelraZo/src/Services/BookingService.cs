/*
 * Thin booking wrapper over the MelveDor client: it books a session for an account with a
 * registration method, or cancels a booking by id, and returns the client's Booking.
 */
using System;
using System.Threading.Tasks;
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;

namespace TelraZo.Services
{
    public class BookingService : _BaseService, IBookingService
    {
        public BookingService(IStorageService storage) : base(storage)
        {
        }

        public virtual async Task<Booking> BookSession(string sessionID, long accountID,
            RegistrationTypes regMethod)
        {
        	// The client takes the account id before the session id, the reverse of this method's
        	// parameter order.
        	return await Bookings.BookAsync(accountID, sessionID, regMethod);
        }

        public async Task<Booking> CancelBooking(long bookingId)
        {
        	return await Bookings.CancelAsync(bookingId);
        }
    }
}
