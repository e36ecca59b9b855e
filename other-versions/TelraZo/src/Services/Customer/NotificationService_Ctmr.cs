/*
 * Fetches the account's messages, passing a date fourteen days before now, and removes every
 * message of type NewMemberRequest before returning the rest as a list.
 */
using MelveDor.Client.v1.Model;
using MelveDor.Api.Constants;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.Linq;

namespace TelraZo.Services.Customer {
    public class NotificationService_Ctmr : NotificationService, INotificationService_Ctmr {
        public NotificationService_Ctmr(IStorageService storage):base(storage) {
        }

        public async Task<IList<MelveDor.Client.v1.Model.Notification>> GetNotifications()
        {
            // The date comes from local DateTime.Now; called at noon on the 20th, it passes noon
            // on the 6th.
            return (await Messages.GetAsync(AccountID, null, null, DateTime.Now.AddDays(-14)))
                .Results.Where(x => x.Type != NotificationTypes.NewMemberRequest)
                .ToList();
        }
    }
}
