/*
 * Fetches the current account's messages from the last fourteen days and drops system
 * notifications before returning them as a list.
 */
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelraZo.Services.Customer
{
    public class NotificationService_Ctmr : NotificationService, INotificationService_Ctmr
    {
        public NotificationService_Ctmr(IStorageService storage) : base(storage)
        {
        }

        public async Task<IList<Notification>> GetNotifications()
        {
            // DateTime.Now is local time, so the window is measured back from the device clock.
            var since = DateTime.Now.AddDays(-14);

            return (await Messages.GetAsync(accountId: AccountID, from: since))
               .Results
               .Where(x => x.Type != NotificationTypes.System)
               .ToList();
        }
    }
}
