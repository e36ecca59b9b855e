/*
 * Lists notifications from the v1/messages route and deletes a single message. The list call sends
 * optional account, session, type and date filters plus paging, and the delete call fills a route
 * segment with the message's Guid.
 */
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class Messages : _Base
    {
        public Messages(string baseUrl, string partnerKey)
            : base(baseUrl, partnerKey)
        {
        }
        /// <summary>
        /// Every filter is optional. Paging is always applied, defaulting to the first page of ten.
        /// </summary>
        public async Task<ListResults<Notification>> GetAsync(long? accountId = null, string sessionId = null, NotificationTypes? type = null, System.DateTime? from = null, System.DateTime? to = null, int page = 1, int perPage = 10)
        {
            var p = new Dictionary<string, object>();
            AddOptional(p, "account_id", accountId);
            AddOptional(p, "session_id", sessionId);
            AddOptional(p, "message_type", type);
            AddOptional(p, "from", from);
            AddOptional(p, "to", to);
            AddPaging(p, page, perPage);
            return await GetListAsync<Notification>("v1/messages", null, p);
        }

        /// <summary>
        /// The Guid is turned into its string form for the message_group_id segment.
        /// </summary>
        public async Task DeleteAsync(string sessionId, System.Guid messageId)
        {
            // The message id fills the message_group_id route segment.
            var s = new Dictionary<string, string> { { "message_group_id", messageId.ToString() } };
            // The second argument is a dictionary, not a Guid, so this call resolves to the
            // inherited route-and-segments DeleteAsync rather than calling this method again.
            await DeleteAsync("v1/messages/{message_group_id}", s);
        }
    }
}
