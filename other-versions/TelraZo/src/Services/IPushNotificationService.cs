using MelveDor.Api.Constants;
using System;

namespace TelraZo.Services
{
    /// <summary>
    /// Device details needed to register for push notifications.
    /// </summary>
    public interface IPushNotificationService
    {
        String GetInstallationId();
        DevicePlatforms Plaform { get; }
        String PushChannel { get; }
        
    }
}
