/*
 * Keeps the user account and access token in IStorageService under fixed keys, and resets them on
 * sign-out. A user entry that fails to load is removed and treated as absent. The booked flag is
 * written as false the first time it is read and found missing. Clear resets the token and account
 * id in memory as well as the stored values.
 */
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Serialization;

namespace TelraZo.Services.Customer
{
    public class UserService_Ctmr : UserService, IUserService_Ctmr
    {
        const string KEY_USER = "useraccount";
		const string KEY_LOCAL_SETTINGS = "local_settings";

		public UserService_Ctmr(IStorageService storageService) : base(storageService)
        {
        }

        public void SaveUser(Account user)
        {
            // Passing null deletes the entry rather than storing a null value.
            if(user == null)
            {
                Storage.Remove(KEY_USER);
                return;
            }

            Storage.Save(user, KEY_USER);
        }

        public Account GetUser()
        {
            try
            {
                // Any exception while reading counts as unreadable data: the entry is removed and
                // null is returned.
                return Storage.Get<Account>(KEY_USER);
            }
            catch (Exception)
            {
                SaveUser(null);
                return null;
            }
        }

        public bool HasBookedSession()
        {
            // KEY_HAS_BOOKED is inherited, not declared in this class.
            if(!Storage.Exists(KEY_HAS_BOOKED))
            {
                // Writing false first means the Get below reads a stored value rather than a
                // missing key.
                SetUserHasBookedSession(false);
            }

            return Storage.Get<bool>(KEY_HAS_BOOKED);
        }

        public void SaveAccessToken(string accessToken)
        {
            // The token key is a literal string; GetAccessToken and Clear must use the same text.
            Storage.Save(accessToken, "KEY_ACCESS_TOKEN");
        }

        public string GetAccessToken()
        {
            return Storage.Get<string>("KEY_ACCESS_TOKEN");
        }

        /// <summary>
        /// Resets the in-memory token and account id and the stored user, access token and booked
        /// flag.
        /// </summary>
        public void Clear()
        {
            ApiToken = null;
            AccountID = 0;
            // SaveUser(null) removes the stored account instead of writing null.
            SaveUser(null);
            Storage.Remove("KEY_ACCESS_TOKEN");
            SetUserHasBookedSession(false);
        }

    }
}
