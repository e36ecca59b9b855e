/*
 * Shared session contract: a session's messages, the current company's sessions for a date, and
 * creating, updating or reading a session.
 */
using MelveDor.Api.Constants;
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
        Task<Session> UpdateSessionAsync(Session session, bool updateAllFuture);
        Task<Session> CreateSessionAsync(Session session);
        Task<Session> GetSessionAsync(string sessionId);
    }
}
