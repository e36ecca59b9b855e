/*
 * Reads, lists, creates, updates, cancels and messages class sessions, and confirms their
 * attendance. Writes flatten a Session into an anonymous body in which the start is split into a
 * date string and a 24-hour time string. Create and update send the same fields, except that
 * create adds repeatPattern and update adds updateAllFutureSessions. The date-range listing sends
 * no paging parameters and rewrites the paging fields of its result to describe a single page.
 */
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class Sessions : _Base
    {


        public Sessions(string baseUrl, string partnerKey) : base(baseUrl, partnerKey)
        {
        }

        public async Task<Session> GetAsync(string sessionId)
        {
            var segs = new Dictionary<string, string> { { "session_id", sessionId } };
            return await GetOneAsync<Session>("v1/sessions/{session_id}", segs);
        }

        /// <summary>
        /// from and to are always sent, and the three id filters are added only when they have
        /// values.
        /// </summary>
        public async Task<ListResults<Session>> GetAsync(System.DateTime from, System.DateTime to, long? companyId = null, long? roomId = null, long? instructorId = null)
        {
            var p = new Dictionary<string, object>();
            if (companyId.HasValue)
                p.Add("company_id", companyId.Value);
            if (roomId.HasValue)
                p.Add("room_id", roomId.Value);
            if (instructorId.HasValue)
                p.Add("instructor_id", instructorId.Value);
            p.Add("from", from);
            p.Add("to", to);
            var results = await GetListAsync<Session>("v1/sessions", null, p);
            // Page 1 with PerPage set to int.MaxValue marks the result as one complete page, since
            // no paging was requested.
            results.Page = 1;
            results.PerPage = int.MaxValue;
            return results;
        }

        public async Task<Session> UpdateAsync(Session session, bool updateAllFutureSessions)
        {
            IDictionary<string, string> segs = new Dictionary<string, string>();
            // The session's own Id string fills the path, so the Session passed in must already
            // carry one.
            segs.Add("session_id", session.Id);
            // Start is split in two: its calendar day in yyyy-MM-dd form and its time as HH:mm:ss,
            // so 6:30 pm becomes "18:30:00". Duration is sent alongside, unchanged.
            return await PutAsync<Session>("v1/sessions/{session_id}", new
            {
                name = session.Name,
                description = session.Description,
                colour = session.Colour,
                totalSpacesAvailable = session.TotalSpacesAvailable,
                date = session.Start.ToString("yyyy-MM-dd"),
                startTime = session.Start.ToString("HH:mm:ss"),
                duration = session.Duration,
                locationId = session.LocationId,
                costForGymToRunSession = session.CostForGymToRunSession,
                instructorId = session.InstructorId,
                locationName = session.LocationName,
                updateAllFutureSessions = updateAllFutureSessions,
                inductionRequired = session.InductionRequired,
                fitnessLevel = session.FitnessLevel,
                price = session.Price,
                onlinePayment = session.OnlinePayment,
                locationType = session.LocationType,
            }, segs);
        }

        public async Task<Session> CreateAsync(long companyId, Session session)
        {
            var segs = new Dictionary<string, string>();
            segs.Add("company_id", companyId.ToString());
            return await PostAsync<Session>("v1/companies/{company_id}/sessions", new
            {
                name = session.Name,
                description = session.Description,
                colour = session.Colour,
                totalSpacesAvailable = session.TotalSpacesAvailable,
                date = session.Start.ToString("yyyy-MM-dd"),
                startTime = session.Start.ToString("HH:mm:ss"),
                duration = session.Duration,
                locationId = session.LocationId,
                locationName = session.LocationName,
                costForGymToRunSession = session.CostForGymToRunSession,
                instructorId = session.InstructorId,
                repeatPattern = session.Reccurancy,
                inductionRequired = session.InductionRequired,
                fitnessLevel = session.FitnessLevel,
                price = session.Price,
                onlinePayment = session.OnlinePayment,
                locationType = session.LocationType,
            }, segs);
        }

		public async Task<Model.Notification> SendMessageAsync(string sessionId, string message)
		{
			var segs = new Dictionary<string, string> { { "session_id", sessionId } };
			// new { message } produces a body with a single property named message.
			return await PostAsync<Model.Notification>("v1/sessions/{session_id}/messages", new { message }, segs);
		}

        public async Task<bool> CancelAsync(string sessionId, bool cancelAllFuture, string reason = null)
        {
            var s = new Dictionary<string, string> { { "session_id", sessionId } };
            // The server's reply is read as a bool, and cancelReason may be null when no reason is
            // given.
            return await PutAsync<bool>("v1/sessions/{session_id}/cancel", new { cancelAllFuture = cancelAllFuture, cancelReason = reason }, s);
        }

        public async Task ConfirmAttendanceAsync(string sessionId)
        {
            var s = new Dictionary<string, string> { {"session_id", sessionId } };
            // No body is sent, and because this is the non-generic PutAsync, no result is read
            // back.
            await PutAsync("v1/sessions/{session_id}/confirmattendance", null, s);
        }
    }
}
