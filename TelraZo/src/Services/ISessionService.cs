/*
 * Shared session contract: read a session's messages, list the current company's sessions for a
 * date, and create, update or fetch one session.
 */
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.v1.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelraZo.Services
{
    public interface ISessionService
    {
        Task<IList<Notification>> GetMessages(string sessionID);

        Task<IList<Session>> GetSessionsForCurrentCompany(DateTime date);

        /// <summary>
        /// updateAllFuture says whether the change also applies to later sessions.
        /// </summary>
        Task<Session> UpdateSessionAsync(Session session, bool updateAllFuture);

        Task<Session> CreateSessionAsync(Session session);

        Task<Session> GetSessionAsync(string sessionId);
    }
}
