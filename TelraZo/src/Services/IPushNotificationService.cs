/*
 * Gives the push installation id, the device platform and the push channel.
 */
using MelveDor.Api.Constants;

namespace TelraZo.Services
{
    public interface IPushNotificationService
    {
        string GetInstallationId();

        DevicePlatforms Platform { get; }

        string PushChannel { get; }

    }

}
