/*
 * Wraps account, company, connection, currency and country API calls for the signed-in user,
 * reading and updating the session values held by the base class (ApiToken, AccountID, CompanyID,
 * FeatureFlags). Login or IsLoggedIn must succeed first, because most other calls pass AccountID
 * or CompanyID. Both end by registering the device for push notifications, which saves the
 * installation id in storage under "device_installationid". UnRegisterForNotifications, called
 * from Logout and from IsLoggedIn on a 401, only calls the server when that key holds a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using TelraZo.Services.Exceptions;

namespace TelraZo.Services
{
    public class AccountService : _BaseService, IAccountService
    {
        /// <summary>
        /// Supplies the installation id, platform and push channel that are sent when the device is
        /// registered.
        /// </summary>
        protected readonly IPushNotificationService _pushNotificationService;

        public AccountService(IStorageService storage, IPushNotificationService pushSrv) 
            : base(storage)
        {
            _pushNotificationService = pushSrv;
        }

        #region Privacy

        public async Task<PrivacyStatement> GetPrivacyStatementAsync(string tag)
        {
            return await Accounts.GetPrivacyAgreementAsync(tag);
        }

        /// <summary>
        /// Unlike GetPrivacyStatementAsync, this passes AccountID with the tag, so it asks about
        /// the current account rather than the statement alone.
        /// </summary>
        public async Task<PrivacyStatement> PrivacyStatementAcceptedAsync(string tag)
        {
            return await Accounts.GetPrivacyAgreementAsync(AccountID, tag);
        }

        #endregion

        /// <summary>
        /// Reads the flags last copied in by Login (from Connections) or by IsLoggedIn (from
        /// Accounts).
        /// </summary>
        public bool HasFeature(string feature)
        {
            return FeatureFlags.Contains(feature);
        }

        public async Task<Account> UpdateAsync(Account account)
        {
            return await Accounts.UpdateAsync(account);
        }

        public async Task<bool> CreatePaymentOptionsAsync(PaymentAccountDetails details)
        {
            // Uses the CompanyID found at login, which is 0 when the account has no company.
            return await Companies.CreatePaymentOptionsAsync(CompanyID, details);
        }

        public bool HasCompany
        {
            get
            {
                // 0 is the value Login sets when the account has no active joined connection.
                return CompanyID != 0;
            }
        }

        public async Task<Company> GetCompanyAsync(string includeProperties = null)
        {
            try
            {
                return await Companies.GetAsync(CompanyID, includeProperties);
            }
            catch (MelveDor.Client.ApiException e)
            {
                // API errors become a ServiceException carrying the server's error number and
                // message; other exceptions pass through unchanged.
                throw new ServiceException(e, e.Error.ErrorNumber, e.Error.Message);
            }
        }

        /// <summary>
        /// Performs a log in with platform
        /// </summary>
        public virtual async Task<bool> Login(string email, string password)
        {
            // If the login call throws, nothing below runs, so the stored token, account and
            // company keep their earlier values.
            var result = await Accounts.LoginAsync(email, password);

            ApiToken = result.Key;
            AccountID = result.AccountID;

            // Reset before the lookup so that a company from an earlier session is not kept when
            // this account has none.
            CompanyID = 0;

            // look up and get the associated company connections
            var connections = await Connections.GetAsync(accountId: AccountID, connectionType: ConnectionTypes.Joined, status: ConnectionStatuses.Active);

            // Only the first connection is used. With zero results, CompanyID stays 0 and
            // HasCompany is false.
            if (connections.TotalResults > 0)
            {
                CompanyID = connections.Results.First().Company.Id;
            }

            // update the feature flags (this is a slight hack but its probably less admin for
            // mobile users then loading in the company - all connections should have the same flags)
            FeatureFlags = Connections.FeatureFlags;
            // RegisterForNotifications catches all of its own exceptions, so a failed registration
            // still lets Login return true.
            await RegisterForNotifications();
            return true;
        }

        /// <summary>
        /// Check is a user is currently logged in.
        /// </summary>
        public async Task<bool> IsLoggedIn()
        {
            var isLoggedIn = false;

            // Without a token, or with AccountID 0, no call is made and the answer is false.
            if (!string.IsNullOrEmpty(ApiToken) && AccountID != 0)
            {
                try
                {
                    // authenticate the account id
                    var account = await Accounts.GetAsync();
                    // The id returned by the server replaces the stored one.
                    AccountID = account.Id;
                    FeatureFlags = Accounts.FeatureFlags;
                    await RegisterForNotifications();
                    isLoggedIn = true;
                }
                catch (MelveDor.Client.ApiException ex)
                {
                    // A 401 clears the stored credentials and answers false; any other API error
                    // is rethrown to the caller.
                    if (ex.Error.HttpStatus == System.Net.HttpStatusCode.Unauthorized)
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
                // a failed logout call does not leave the device registered with the server.
                await UnRegisterForNotifications();
                await Accounts.LogoutAsync(AccountID);
                return true;
            }
            catch (Exception)
            {
                // API handles errors so do not prevent logout
            }
            finally
            {
                ClearCredentials();
            }
            // This line is reached only when an exception was swallowed, so Logout answers true on
            // every path, and the finally block clears credentials in both cases.
            return true;
        }

        /// <summary>
        /// Creates a new account after checking the required fields.
        /// </summary>
        public virtual async Task<bool> CreateAccount(string firstname, string lastname, string email, string password, string telephone)
        {
            // The checks run in this order and the first failure throws, so an empty email with an
            // empty password reports only the email.
            if (string.IsNullOrWhiteSpace(email))
            {
                throw new CreateAccountException("Email address is required.");
            }

            // Only the presence of "@" is checked.
            if (!email.Contains("@"))
            {
                throw new CreateAccountException("Email address is invalid");
            }

            // Password uses IsNullOrEmpty, so a whitespace-only password passes, unlike the other
            // fields.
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

            var account = new Account()
            {
                Email = email,
                FirstName = firstname,
                LastName = lastname,
                Telephone = telephone
            };

            // The account returned by the API is not used. Success is true once the call does not
            // throw, and the user is not logged in.
            await Accounts.CreateAsync(account, password);

            return true;
        }

        /// <summary>
        /// Retrieve the account for the currently logged in user.
        /// </summary>
        public virtual async Task<Account> GetAsync()
        {
            return await Accounts.GetAsync(AccountID);
        }

        /// <summary>
        /// Resets the users password
        /// </summary>
        /// <param name="email">Email address of the account</param>
        public async Task<bool> ResetPassword(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                // Thrown for whitespace-only input as well as for null or empty input.
                throw new ArgumentNullException("email");
            }

            return await Accounts.SendNewPasswordAsync(email);
        }

        /// <summary>
        /// Performs a change password on the currently logged in user.
        /// </summary>
        /// <param name="currentPassword">The current password in plain text</param>
        /// <param name="newPassword">The new password in plain text</param>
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

            return await Accounts.ChangePasswordAsync(AccountID, currentPassword, newPassword);
        }

        public async Task DeleteConnectionAsync(long connectionId)
        {
            await Connections.DeleteAsync(connectionId);
        }

        protected async Task RegisterForNotifications()
        {
            try
            {
                // The id is stored only after the server accepted the registration; any failure
                // removes the key instead.
                var instId = _pushNotificationService.GetInstallationId();

                await Accounts.RegisterDeviceAsync(AccountID, instId, _pushNotificationService.Platform, _pushNotificationService.PushChannel);

                Storage.Save(instId, "device_installationid");
            }
            catch (Exception ex)
            {
                Storage.Remove("device_installationid");
            }
        }

        protected async Task UnRegisterForNotifications()
        {
            try
            {
                var instId = Storage.Get<string>("device_installationid");
                if (!string.IsNullOrWhiteSpace(instId))
                {
                    // The stored id only decides whether to call; the id that is sent is read
                    // again from the push service.
                    await Accounts.UnregisterDeviceAsync(_pushNotificationService.GetInstallationId());
                    Storage.Remove("device_installationid");
                }
            }
            catch (Exception ex)
            {
                // Any failure also drops the key, so a later unregister will not call the server
                // again.
                Storage.Remove("device_installationid");
            }
        }

        public async Task<IList<Currency>> GetCurrencies()
        {
            return await Currencies.GetAsync();
        }

        public async Task<IList<Country>> GetCountries()
        {
            return await Countries.GetAsync();
        }

        public async Task<bool> RegisterPrivacyAgreementAsync(string tag)
        {
            // Records acceptance of the tagged agreement for the current AccountID.
            return await Accounts.RegisterAgreement(AccountID, tag);
        }
    }
}
