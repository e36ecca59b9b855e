/*
 * Exposes the device's push installation ID, its platform and its push channel.
 */
using MelveDor.Api.Constants;
using System;

namespace TelraZo.Services
{
    public interface IPushNotificationService
    {
        String GetInstallationId();
        DevicePlatforms Platform { get; }
        String PushChannel { get; }
        
    }
}
