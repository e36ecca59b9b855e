/*
 * Manager-side notification calls: list pending customer join requests for the current company,
 * and post a text message to a session. Both use base-class API clients, which attach the stored
 * API token each time they are accessed.
 */
using MelveDor.Client.v1.Model;
using System;
using System.Threading.Tasks;
using MelveDor.Api.Constants;

namespace TelraZo.Services.Manager
{
    public class NotificationService_Mngr : NotificationService, INotificationService_Mngr
    {
        public NotificationService_Mngr(IStorageService storageService) : base(storageService) { }

        /// <summary>
        /// Only customer connections still in New status are returned.
        /// </summary>
        public async Task<MelveDor.Client.ListResults<Connection>> GetNewMemberRequests()
        {
            // CompanyID is read from shared storage on every call, so this queries whichever
            // company was last set by any service using that storage.
            return await Connections.GetAsync(companyId: CompanyID, type: ConnectionTypes.Customer,
                status: ConnectionStatuses.New);
        }

        public async Task<Notification> SendClassNotice(string text, string sessionID)
        {
            // The client takes the session ID first and the text second, the reverse of this
            // method's parameter order.
            return await Sessions.SendMessageAsync(sessionID, text);
        }
    }
}
