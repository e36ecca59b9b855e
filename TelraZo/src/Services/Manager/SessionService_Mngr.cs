/*
 * Manager-side session operations: cancel a session, optionally with all its future occurrences,
 * and list a session's bookings that count as attendees. Both go through base-class clients that
 * attach the stored API token on access.
 */
using Constants = MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.v1.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelraZo.Services.Manager
{
    public class SessionService_Mngr : SessionService, ISessionService_Mngr
    {
        public SessionService_Mngr(IStorageService storage) : base(storage) { }


        public async Task<bool> CancelSession(string sessionID, bool cancelAllFuture, string reason)
        {
            // With cancelAllFuture set, the API is asked to cancel later occurrences as well as
            // this session.
            return await Sessions.CancelAsync(sessionID, cancelAllFuture, reason);
        }

        public async Task<IList<Booking>> GetAttendees(string sessionID)
        {
            // Only the Results of this single GetAsync call are filtered, and no further pages are
            // requested.
            var attendees = (await Bookings.GetAsync(sessionId: sessionID)).Results;
            // Cancelled or other statuses are excluded; only attended and booked remain.
            return attendees.Where(x => x.Status == Constants.BookingTypes.Attended || x.Status == Constants.BookingTypes.Booked).ToList();
        }
    }
}
