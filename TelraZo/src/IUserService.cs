/*
 * Declares how the app records whether the user has booked a session.
 */
namespace TelraZo
{
    public interface IUserService
    {
        void SetUserHasBookedSession(bool hasBooked);
    }
}
