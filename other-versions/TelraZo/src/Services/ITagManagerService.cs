/*
 * Records that a screen was opened, identified by its name.
 */
namespace TelraZo.Services
{
    public interface ITagManagerService
    {
        void PushOpenScreen(string screenName);
    }
}
