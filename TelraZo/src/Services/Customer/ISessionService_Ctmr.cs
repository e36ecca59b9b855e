/*
 * Customer-side queries that search companies by location or name and read sessions and bookings.
 * The results are paged ListResults or single items.
 */
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.v1.Model;
using TelraZo.Services.Api.Locations;
using System;
using System.Threading.Tasks;

namespace TelraZo.Services.Customer
{
    public interface ISessionService_Ctmr : ISessionService
    {
        Task<ListResults<Company>> GetCompaniesByLocation(double latitude, double longitude);

        Task<ListResults<Company>> GetCompaniesByName(string name);

        /// <summary>
        /// In SessionService_Ctmr the window runs from startDate to startDate plus days, so 7
        /// covers a week ahead.
        /// </summary>
        Task<ListResults<Session>> GetSessionsForCompany(long companyID, DateTime startDate, int days);

        Task<Session> GetSession(string sessionID);

        /// <summary>
        /// SessionService_Ctmr returns the earliest active booking for the session, or null.
        /// </summary>
        Task<Booking> GetBooking(string sessionID);
    }
}
