/*
 * Manager notifications: send a class notice for a session and list pending member requests as
 * paged connections.
 */
using MelveDor.Client.v1.Model;
using System.Threading.Tasks;

namespace TelraZo.Services.Manager
{
    public interface INotificationService_Mngr : INotificationService
    {
        Task<Notification> SendClassNotice(string text, string sessionID);

        Task<MelveDor.Client.ListResults<MelveDor.Client.v1.Model.Connection>> GetNewMemberRequests();
    }
}
