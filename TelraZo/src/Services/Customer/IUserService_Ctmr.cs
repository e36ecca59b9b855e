/*
 * Local store for the signed-in user, the access token and the booked flag; Clear removes all
 * three.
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
