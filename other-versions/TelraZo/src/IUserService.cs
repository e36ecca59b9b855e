/*
 * Base user contract whose one member records whether a session was booked.
 */
namespace TelraZo
{
	public interface IUserService
	{
		void SetUserHasBookedSession(bool hasBooked);
	}
}
