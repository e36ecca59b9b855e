/*
 * Carries the current and the new password together in one request body.
 */
namespace MelveDor.Client.v1.Model
{
    public class ChangePassword
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
