using MelveDor.Api.Constants;
using TelraZo.Services;
using WindowsAzure.Messaging.NotificationHubs;

namespace DalraNix.Services;

/// <summary>
/// The device details that the notification hub gave this installation once it started.
/// </summary>
public class PushNotificationService : IPushNotificationService
{
    public string GetInstallationId ()
    {
        return NotificationHub.InstallationId;
    }

    public DevicePlatforms Platform => DevicePlatforms.Android;

    public string PushChannel => NotificationHub.PushChannel;
}
