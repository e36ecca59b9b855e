/*
 * Manager session actions: cancel a session with a reason, optionally with its sequential
 * sessions, and list a session's attendees as bookings.
 */
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace TelraZo.Services.Manager
{
    public interface ISessionService_Mngr : ISessionService
    {
        Task<bool> CancelSession(string sessionID, bool cancelAllSequentialSessions, string reasonCancellation);

        Task<IList<Booking>> GetAttendees(string sessionID);
    }
}
