/*
 * Customer user store: saves and reads the account, the access token and the booked flag, and
 * clears them.
 */
using MelveDor.Client.v1.Model;

namespace TelraZo.Services.Customer
{
	public interface IUserService_Ctmr : IUserService
	{
		void SaveUser(Account user);
		Account GetUser();
		void SaveAccessToken(string accessToken);
		string GetAccessToken();
		bool HasBookedSession();
		void Clear();
    }
}
