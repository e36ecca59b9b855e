/*
 * Holds the device's OS, model, OS version, app version and app mode as strings.
 */
namespace TelraZo.Services
{
    public class UserDevice
    {
        public string OS { get; set; }
        public string Model { get; set; }
        public string OSVersion { get; set; }
        public string AppVersion { get; set; }
        public string AppMode { get; set; }
    }
}
