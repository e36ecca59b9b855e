/*
 * Wraps the MelveDor client for the signed-in account and keeps its session state in the inherited
 * ApiToken, AccountID, CompanyID and FeatureFlags properties. Login fills all four, and IsLoggedIn
 * rechecks a stored key and account id; both then register the device for push notifications.
 * Logout, and a 401 seen by IsLoggedIn, unregister the device and clear credentials. A successful
 * registration is remembered by saving the installation id under Consts.DEVICE_INSTALLATIONID,
 * which unregistering checks before calling the API. The other methods pass through to the client
 * with the current AccountID or CompanyID, so they expect a prior login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MelveDor.Client;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using TelraZo.Services.Exceptions;
using TelraZo.Utils;

namespace TelraZo.Services
{
    /// <summary>
    /// Describes the user's device and app build; the feedback service puts these fields into the
    /// ticket subject and body.
    /// </summary>
    public class UserDevice
    {
        public string OS { get; set; }
        public string Model { get; set; }
        public string OSVersion { get; set; }
        public string AppVersion { get; set; }

        public string AppMode { get; set; }
    }

    public class AccountService : _BaseService, IAccountService
    {
        protected readonly IPushNotificationService _pushNotificationService;

        public AccountService(IStorageService storage, IPushNotificationService pushSrv) : base(storage)
        {
            _pushNotificationService = pushSrv;
        }

        #region Privacy

        public async Task<PrivacyStatement> GetPrivacyStatementAsync(string tag)
        {
            return await Accounts.GetPrivacyAgreementAsync(tag);
        }

        #endregion

        /// <summary>
        /// Exact, case-sensitive match against the flag names last loaded by Login or IsLoggedIn.
        /// </summary>
        public bool HasFeature(string feature)
        {
            return FeatureFlags.Contains(feature);
        }

        public async Task<Account> UpdateAsync(Account account)
        {
            return await Accounts.UpdateAsync(account);
        }

        /// <summary>
        /// Uses the current CompanyID, which is 0 when HasCompany is false.
        /// </summary>
        public async Task<bool> CreatePaymentOptionsAsync(PaymentAccountDetails details)
        {
            return await Companies.CreatePaymentOptionsAsync(CompanyID, details);
        }

        /// <summary>
        /// True only once Login has found a connected member connection, because Login resets
        /// CompanyID to 0 before it looks.
        /// </summary>
        public bool HasCompany
        {
            get { return CompanyID != 0; }
        }

        public async Task<global::MelveDor.Client.v1.Model.Company> GetCompanyAsync(string includeProperties = null)
        {
            try
            {
                return await Companies.GetAsync(CompanyID, includeProperties);
            }
            catch (ApiException ex)
            {
                // API failures are rethrown as ServiceException with the server's error number and
                // message; other exceptions pass through unchanged.
                throw new ServiceException(ex, ex.Error.ErrorNumber, ex.Error.Message);
            }
        }

        public virtual async Task<bool> Login(string email, string password)
        {
            // A failed sign-in throws from here, before any stored state is changed.
            var login = await Accounts.LoginAsync(email, password);
            ApiToken = login.Key;
            AccountID = login.AccountID;
            CompanyID = 0; // reset it just incase of stale data in common settings

            //get the company ID
            var pagedConnections = await Connections.GetAsync(null, AccountID, null, null, null, null, null, MelveDor.Api.Constants.ConnectionTypes.Member, MelveDor.Api.Constants.ConnectionStatuses.Connected, 1, 10, null);
            // The query asks for page 1 of up to 10 connected member connections for this account.
            // With several results only the first one's company is kept, and with none CompanyID
            // stays 0.
            if (pagedConnections.TotalResults > 0)
            {
                CompanyID = pagedConnections.Results.First().Company.Id;
            }

            FeatureFlags = Connections.FeatureFlags;
            // For one fixed email address an extra 'shownewfeature' flag is added locally, on top
            // of the server's flags.
            if (email == "newfeature@vendor.example")
            {
                var flags = FeatureFlags.ToList();
                flags.Add("shownewfeature");
                FeatureFlags = flags.ToArray();
            }

            // Registration errors are caught inside, so login still succeeds when push
            // registration fails.
            await RegisterForNotifications();

            // Always true when reached; failures come out as exceptions instead.
            return true;
        }

        /// <summary>
        /// Returns true when the user was logged in from a previous call of login
        /// </summary>
        public async Task<bool> IsLoggedIn()
        {
            var isLoggedIn = false;
            // Without both a stored key and a non-zero account id this answers false and makes no
            // network call.
            if (!string.IsNullOrEmpty(ApiToken) && AccountID != 0)
            {
                try
                {
                    // Fetches the account that the key belongs to, which confirms the key is still
                    // accepted and refreshes AccountID from the server; CompanyID is not reloaded
                    // here.
                    var acct = await Accounts.GetAsync();
                    AccountID = acct.Id;
                    // now get feature flags
                    FeatureFlags = Accounts.FeatureFlags;

                    await RegisterForNotifications();
                    isLoggedIn = true;
                }
                catch (ApiException ex)
                {
                    // A 401 signs out locally and answers false; any other API error is
                    // rethrown.
                    if (ex.Error.HttpStatus == HttpStatusCode.Unauthorized)
                    {
                        await UnRegisterForNotifications();
                        ClearCredentials();
                        isLoggedIn = false;
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }

            return isLoggedIn;
        }

        public virtual async Task<bool> Logout()
        {
            try
            {
                // Unregistered first, while the account key is still valid; it throws nothing, so
                // a failed logout still unregisters, and the finally block clears credentials.
                await UnRegisterForNotifications();
                await Accounts.LogoutAsync(AccountID);
            }
            catch (ApiException)
            {
            }
            finally
            {
                ClearCredentials();
            }

            return true;
        }

        /// <summary>
        /// The checks run in this order and the first failure throws CreateAccountException; for
        /// example, a blank email with a blank name reports only the email. The email test only
        /// needs an '@', and the password is rejected only when empty, so a whitespace password
        /// passes.
        /// </summary>
        public virtual async Task<bool> CreateAccount(string firstname, string lastname, string email, string password,
            string telephone)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                throw new CreateAccountException("Email address is required.");
            }

            if (!email.Contains("@"))
            {
                throw new CreateAccountException("Email address is invalid");
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new CreateAccountException("Password is required");
            }

            if (string.IsNullOrWhiteSpace(firstname))
            {
                throw new CreateAccountException("First name is required");
            }

            if (string.IsNullOrWhiteSpace(lastname))
            {
                throw new CreateAccountException("Surname is required");
            }

            if (string.IsNullOrWhiteSpace(telephone))
            {
                throw new CreateAccountException("Telephone is required");
            }

            Account account = new Account {Email = email, FirstName = firstname, LastName = lastname, Telephone = telephone};
            // The created account is not returned or stored, and no login follows; true only means
            // the call did not throw.
            await Accounts.CreateAsync(account, password);
            return true;
        }

        public virtual async Task<Account> GetAsync()
        {
            return await Accounts.GetAsync(AccountID);
        }

        /// <summary>
        /// A blank email throws ArgumentNullException even when it is not null; otherwise the
        /// result is the API's answer.
        /// </summary>
        public async Task<bool> ResetPassword(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                throw new ArgumentNullException("email");
            }

            return await Accounts.SendNewPasswordAsync(email);
        }

        public async Task<bool> ChangePasswordAsync(string currentPassword, string newPassword)
        {
            if (string.IsNullOrWhiteSpace(currentPassword))
            {
                throw new ArgumentNullException("currentPassword");
            }

            if (string.IsNullOrWhiteSpace(newPassword))
            {
                throw new ArgumentNullException("newPassword");
            }

            // Both blank checks run before any call, and the change applies to the current
            // AccountID.
            return await Accounts.ChangePasswordAsync(AccountID, currentPassword, newPassword);
        }

        public async Task DeleteConnectionAsync(long connectionId)
        {
            await Connections.DeleteAsync(connectionId);
        }

        public async Task<string> GenerateNewTokenAsync(int? ageInHours)
        {
            return await Accounts.GenerateApiKeyAsync(AccountID, ageInHours);
        }

        /// <summary>
        /// Sends the installation id, platform and push channel for the current AccountID; every
        /// exception is swallowed, so callers never fail here.
        /// </summary>
        protected async Task RegisterForNotifications()
        {
            try
            {
                var instId = _pushNotificationService.GetInstallationId();
                await Accounts.RegisterDeviceAsync(AccountID, instId,
                    _pushNotificationService.Platform,
                    _pushNotificationService.PushChannel);

                // Saved only after the API has accepted it, so a stored id means the device is
                // registered.
                Storage.Save(instId, Consts.DEVICE_INSTALLATIONID);
            }
            catch (Exception)
            {
                // On failure the key is removed, which makes UnRegisterForNotifications skip the
                // API call.
                Storage.Remove(Consts.DEVICE_INSTALLATIONID);
                //Unable to contact MelveDor to register for push
            }
        }

        protected async Task UnRegisterForNotifications()
        {
            try
            {
                // if we never successfully registered then no need to call off to the api
                if (!string.IsNullOrWhiteSpace(Storage.Get<string>(Consts.DEVICE_INSTALLATIONID)))

                {
                    // Sends the id the push service reports now, not the stored one, then clears
                    // the stored key.
                    await Accounts.UnregisterDeviceAsync(_pushNotificationService.GetInstallationId());
                    Storage.Remove(Consts.DEVICE_INSTALLATIONID);
                }
            }
            catch (Exception)
            {
                // Cleared even on failure, so a later unregister will not call the API again.
                Storage.Remove(Consts.DEVICE_INSTALLATIONID);
                //Unable to contact MelveDor to unregister for push
            }
        }

        public async Task<IList<Currency>> GetCurrencies()
        {
            return await Currencies.GetAsync();
        }

        public async Task<IList<MelveDor.Client.v1.Model.Country>> GetCountries()
        {
            return await Countries.GetAsync();
        }

        public async Task<bool> RegisterPrivacyAgreementAsync(string tag)
        {
            // Records acceptance of the agreement named by tag for the current AccountID.
            return await Accounts.RegisterAgreement(AccountID, tag);
        }
    }
}
