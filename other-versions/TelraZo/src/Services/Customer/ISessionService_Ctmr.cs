/*
 * Customer session lookups on the base session contract: companies by location or by name, a
 * company's sessions over a number of days from a start date, one session, and the booking for a
 * session.
 */
using MelveDor.Client;
using MelveDor.Client.v1.Model;
using System;
using System.Threading.Tasks;

namespace TelraZo.Services.Customer
{
    public interface ISessionService_Ctmr : ISessionService
    {
        Task<ListResults<Company>> GetCompaniesByLocation(double latitude, double longitude);
        Task<ListResults<Company>> GetCompaniesByName(string name);
        Task<ListResults<Session>> GetSessionsForCompany(long companyID, DateTime startDate, int days);
        Task<Session> GetSession(string sessionID);
        Task<Booking> GetBooking(string sessionID);
    }
}
