/*
 * Reads and writes sessions and session announcements through the MelveDor client. Listing and
 * creating sessions are scoped to the inherited CompanyID.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;

namespace TelraZo.Services
{
    public class SessionService : _BaseService, ISessionService
    {
        public SessionService(IStorageService storage) : base(storage)
        {
        }

        public async Task<IList<Session>> GetSessionsForCurrentCompany(DateTime date)
        {
        	// Drops the time part so the query spans one whole calendar day: 14:30 on a day
        	// becomes that day's 00:00 up to the next day's 00:00.
        	date = date.Date;
        	var paged = await Sessions.GetAsync(date, date.AddDays(1), CompanyID);
            return paged.Results;
        }

        public async Task<IList<Notification>> GetMessages(string sessionID)
        {
        	// Only page 1, holding up to 20 announcements, is returned; any later messages are not
        	// fetched.
        	var paged = await Messages.GetAsync(null, sessionID, NotificationTypes.Announcement, null, null, 1, 20);
            return paged.Results;
        }

		public async Task<Session> UpdateSessionAsync(Session session, bool updateAllFuture)
		{
			return await Sessions.UpdateAsync(session, updateAllFuture);
		}

		public async Task<Session> CreateSessionAsync(Session session)
		{
			return await Sessions.CreateAsync(CompanyID, session);
		}

		public async Task<Session> GetSessionAsync(string sessionId)
        {
            return await Sessions.GetAsync(sessionId);
        }
    }
}
