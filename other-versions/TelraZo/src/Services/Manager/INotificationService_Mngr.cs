/*
 * Manager notifications: sends a text notice for a session and lists new-member requests.
 */
using MelveDor.Client;
using MelveDor.Client.v1.Model;
using System.Threading.Tasks;

namespace TelraZo.Services.Manager
{
    public interface INotificationService_Mngr : INotificationService
    {
        Task<Notification> SendClassNotice(string text, string sessionID);
        Task<ListResults<Connection>> GetNewMemberRequests();
    }
}
