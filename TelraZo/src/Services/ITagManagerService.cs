/*
 * Records that a named screen was opened.
 */
namespace TelraZo.Services
{
    public interface ITagManagerService
    {
        void PushOpenScreen(string screenName);
    }
}
