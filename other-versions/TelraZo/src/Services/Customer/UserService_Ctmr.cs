/*
 * Stores the customer's account, access token and booked-session flag through the injected
 * IStorageService. Clear also resets the inherited ApiToken and AccountID.
 */
using MelveDor.Client.v1.Model;

namespace TelraZo.Services.Customer
{
    public class UserService_Ctmr : UserService, IUserService_Ctmr
    {

        const string KEY_USER = "useraccount";
        private const string KEY_LOCAL_SETTINGS = "local_settings";

        public UserService_Ctmr(IStorageService storageService) : base(storageService)
        {

        }

        /// <summary>
        /// A null user removes the stored entry instead of saving a null value.
        /// </summary>
        public void SaveUser(Account user)
        {
            if (user == null)
            {
                Storage.Remove(KEY_USER);
                return;
            }
            Storage.Save(user, KEY_USER);
        }

        /// <summary>
        /// If reading the stored account throws, for example on unreadable data, the entry is
        /// removed and null is returned, so later calls do not hit the same failure.
        /// </summary>
        public Account GetUser()
        {
            try
            {
                return Storage.Get<Account>(KEY_USER);
            }
            catch (System.Exception)
            {
                SaveUser(null);
                return null;
            }
        }

        /// <summary>
        /// Seeds the flag as false on the first call, so the Get&lt;bool&gt; below always reads a
        /// key that exists.
        /// </summary>
        public bool HasBookedSession()
        {
            if (!Storage.Exists(KEY_HAS_BOOKED))
            {
                SetUserHasBookedSession(false);
            }
            return Storage.Get<bool>(KEY_HAS_BOOKED);
        }

        /// <summary>
        /// The key text must match the literal used in GetAccessToken and Clear.
        /// </summary>
        public void SaveAccessToken(string accessToken)
        {
            Storage.Save(accessToken, "KEY_ACCESS_TOKEN");
        }

        public string GetAccessToken()
        {
            return Storage.Get<string>("KEY_ACCESS_TOKEN");
        }

        public void Clear()
        {
            // Resets the in-memory credentials as well as the stored user, access token and
            // booking flag.
            ApiToken = null;
            AccountID = 0;
            // SaveUser(null) removes the stored account entry.
            SaveUser(null);
            Storage.Remove("KEY_ACCESS_TOKEN");
            SetUserHasBookedSession(false);
        }
    }
}
