/*
 * Implements the customer session lookups on the shared SessionService, forwarding each call to
 * the inherited Bookings, Companies or Sessions client and scoping the booking query by the
 * inherited AccountID.
 */
using MelveDor.Client.v1.Model;
using MelveDor.Api.Constants;
using System.Threading.Tasks;
using System;
using MelveDor.Client;
using System.Linq;

namespace TelraZo.Services.Customer {
    public class SessionService_Ctmr : SessionService, ISessionService_Ctmr {

        public SessionService_Ctmr(IStorageService storage):base(storage) {
        }

        /// <summary>
        /// Of the bookings returned for this account and session, takes the first whose status is
        /// Booked, Pending or WaitingList, or null if none matches; any other status counts as no
        /// booking.
        /// </summary>
        public async Task<Booking> GetBooking(string sessionId) {
            return (await Bookings.GetAsync(AccountID, sessionId, null))
                .Results.FirstOrDefault(x => x.Status == BookingTypes.Booked
                    || x.Status == BookingTypes.Pending
                    || x.Status == BookingTypes.WaitingList);
        }

        /// <summary>
        /// Name search asks for each company's connection status and caps the page at 30 results.
        /// </summary>
        public async Task<ListResults<Company>> GetCompaniesByName(string name)
        {
            return await Companies.GetAsync(
                name: name, 
                showConenctionStatus: true,
                perPage:30
                );
        }
        /// <summary>
        /// Location search asks for int.MaxValue per page, so all matches come back in one page.
        /// </summary>
        public async Task<ListResults<Company>> GetCompaniesByLocation(double latitude, double longitude)
        {
            return await Companies.GetAsync(
                latitude: latitude,
                longitude: longitude,
                showConenctionStatus: true,
                perPage: int.MaxValue
            );
        }
        /// <summary>
        /// The range ends at startDate plus days; a start on the 1st with days set to 7 ends on the
        /// 8th.
        /// </summary>
        public async Task<ListResults<Session>> GetSessionsForCompany(long companyID, DateTime startDate, int days)
        {
            return await Sessions.GetAsync(startDate, startDate.AddDays(days), companyID);
        }

        public async Task<Session> GetSession(string sessionID)
        {
            return await Sessions.GetAsync(sessionID);
        }
    }
}
