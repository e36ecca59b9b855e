using MelveDor.Client.v1.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelveDor.Api.Constants;

namespace TelraZo.Services.Customer
{
    public class BookingService_Ctmr : BookingService, IBookingService_Ctmr
    {
        private readonly IUserService_Ctmr _userService;

        public BookingService_Ctmr(IUserService_Ctmr userService, IStorageService storage) : base(storage)
        {
            _userService = userService;
        }


        /// <summary>
        /// Make a booking for a session using the currently logged in account.
        /// </summary>
        /// <param name="sessionID">Target session.</param>
        /// <returns>Booking object or NULL.</returns>
        public async Task<Booking> BookSession(string sessionID)
        {
            // Books for the signed-in account as a customer registration.
            return await Bookings.BookAsync(AccountID, sessionID, RegistrationTypes.Customer);
        }



        /// <summary>
        /// Provides a latest list of bookings made between two dates.
        /// </summary>
        public async Task<IList<Booking>> GetBookings(DateTime from, DateTime to)
        {
            // Only active bookings in the range are requested, then only booked or attended ones
            // are kept.
            var results = (await Bookings.GetAsync(accountId: AccountID, from: from, to: to, isActive: true)).Results;

            return results.Where(x => x.Status == BookingTypes.Booked || x.Status == BookingTypes.Attended).ToList();
        }
    }
}
