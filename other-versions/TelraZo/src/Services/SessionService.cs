/*
 * Queries and changes sessions and session messages through the API. Daily listings and new
 * sessions are scoped to the CompanyID held by the base class.
 */
using TelraZo;
using System;
using MelveDor.Client.v1.Model;
using System.Threading.Tasks;
using System.Collections.Generic;
using MelveDor.Client;
using MelveDor.Api.Constants;

namespace TelraZo.Services
{
    using Model = MelveDor.Client.v1.Model;

    public class SessionService : _BaseService, ISessionService
    {
        public SessionService(IStorageService storage) : base(storage)
        {

        }

        public async Task<IList<Session>> GetSessionsForCurrentCompany(DateTime date)
        {
            // Dropping the time makes the range one whole day, so 14:30 on a date becomes midnight
            // that day to midnight the next day.
            date = date.Date;
            var result = await Sessions.GetAsync(date, date.AddDays(1), companyId: CompanyID);
            return result.Results;
        }

        public async Task<IList<Model.Notification>> GetMessages(string sessionID)
        {
            var model = await Messages.GetAsync(null, sessionID, NotificationTypes.Unknown, null, null, 1, 20);
            // Only the Results of the response are returned; the response's other fields are
            // dropped.
            return model.Results;
        }

        public async Task<Model.Session> UpdateSessionAsync(Session session, bool updateAllFuture)
        {
            return await Sessions.UpdateAsync(session, updateAllFuture);
        }

        public async Task<Model.Session> CreateSessionAsync(Session session)
        {
            // New sessions are always created under the current CompanyID, which is 0 when the
            // account has no company.
            return await Sessions.CreateAsync(CompanyID, session);
        }

        public async Task<Model.Session> GetSessionAsync(string sessionId)
        {
            return await Sessions.GetAsync(sessionId);
        }
    }
}
