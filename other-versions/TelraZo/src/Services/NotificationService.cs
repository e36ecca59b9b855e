namespace TelraZo.Services
{
    public class NotificationService : _BaseService, INotificationService
    {
        public NotificationService(IStorageService storage) : base(storage)
        {
        }
    }
}
