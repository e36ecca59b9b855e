using MelveDor.Api.Constants;
using MelveDor.Client;
using System;
using System.Threading.Tasks;

namespace TelraZo.Services
{
    using Model = MelveDor.Client.v1.Model;

    public class BookingService : _BaseService, IBookingService
    {
        public BookingService(IStorageService storage) : base(storage)
        {

        }

        /// <summary>
        /// Book a user in on a session
        /// </summary>
        /// <param name="sessionID">The session ID to book</param>
        public virtual async Task<Model.Booking> BookSession(string sessionID, long accountID, RegistrationTypes regMethod)
        {
            // Uses the account id passed in, not the logged-in AccountID.
            return await Bookings.BookAsync(accountID, sessionID, regMethod);
        }

        /// <summary>
        /// Cancels a user booking, by Booking ID
        /// </summary>
        public async Task<Model.Booking> CancelBooking(long bookingId)
        {
            return await Bookings.CancelAsync(bookingId);
        }
    }
}
