/*
 * Records in storage, under the key 'hasbooked', whether the user has booked a session; nothing in
 * this file reads the flag back.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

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
