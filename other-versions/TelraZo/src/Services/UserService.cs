/*
 * Saves to local storage whether the user has booked a session, under the key held in
 * KEY_HAS_BOOKED.
 */
using MelveDor.Client.v1.Model;
using TelraZo.Services.Exceptions;

namespace TelraZo.Services
{
    public class UserService : _BaseService, IUserService
    {
        protected const string KEY_HAS_BOOKED = "hasbooked";

        public UserService(IStorageService storage) : base(storage)
        {

        }

        public void SetUserHasBookedSession(bool hasBooked)
        {
            Storage.Save(hasBooked, KEY_HAS_BOOKED);
        }
    }
}
