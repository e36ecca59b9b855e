/*
 * Extends the notification contract with one call that fetches the customer's notifications.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using MelveDor.Client.v1.Model;

namespace TelraZo.Services.Customer {
	public interface INotificationService_Ctmr : INotificationService {
		Task<IList<Notification>> GetNotifications();
	}
}
