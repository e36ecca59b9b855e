/*
 * Adds nothing to its storage-backed base service beyond the interface; the constructor only
 * forwards storage.
 */
using MelveDor.Api.Constants;
using MelveDor.Client;


namespace TelraZo.Services
{
    public class NotificationService : _BaseService, INotificationService
    {
        public NotificationService(IStorageService storage) : base(storage)
        {
        }
    }
}
