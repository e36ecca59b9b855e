/*
 * Manager session calls: cancel a session with a reason, optionally along with its sequential
 * sessions, and list its attendees as bookings.
 */
using System.Collections.Generic;
using MelveDor.Client;
using System.Threading.Tasks;
using MelveDor.Client.v1.Model;

namespace TelraZo.Services.Manager
{
    public interface ISessionService_Mngr : ISessionService
    {
        Task<bool> CancelSession(string sessionID, bool cancelAllSequentialSessions, string reasonCancellation);
        Task<IList<Booking>> GetAttendees(string sessionID);
    }
}
