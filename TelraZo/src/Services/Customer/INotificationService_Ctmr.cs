/*
 * Adds a parameterless fetch; NotificationService_Ctmr limits it to fourteen days.
 */
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelraZo.Services.Customer
{
    public interface INotificationService_Ctmr : INotificationService
    {
        Task<IList<Notification>> GetNotifications();
    }
}
