/*
 * Manager-side account operations for one company, built on a base account service that takes
 * storage and push-notification services. Each method forwards to a client such as Companies,
 * Accounts, Connections, Payments, Payouts or Subscriptions, and most scope the call by the shared
 * CompanyID. Registration validates its input before creating the account and then the company.
 * Member handling reads connections of type Member and changes their status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MelveDor.Api.Common;
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using MelveDor.Client.v1.Request;
using TelraZo.Services.Exceptions;

namespace TelraZo.Services.Manager
{
    public class AccountService_Mngr : AccountService, IAccountService_Mngr
    {
        public AccountService_Mngr(IStorageService storeService, IPushNotificationService pushNotificationService) : base(storeService, pushNotificationService) { }

        public async Task UpdateCompanyVerificationAsync(VerificationDetails verification)
        {
            await Companies.UpdateCompanyVerificationAsync(CompanyID, verification);
        }

        public async Task<IList<PaymentCharge>> GetPaymentsAsync(string before = null)
        {
            return await Payments.ListChargesAsync(null, CompanyID, before);
        }

        /// <summary>
        /// Checks run in order and the first failure throws, so the caller only ever sees one
        /// message; nothing is created until every check passes.
        /// </summary>
        public async Task Register(Account account, string password, Company company)
        {
            if (account == null || company == null)
            {
                throw new ArgumentNullException();
            }

            if (String.IsNullOrWhiteSpace(account.Email))
            {
                throw new CreateAccountException("Email address is required.");
            }

            // Only looks for an '@' anywhere, so "a@" passes and "user.example" fails.
            if (!account.Email.Contains("@"))
            {
                throw new CreateAccountException("Email address is invalid");
            }

            // Uses IsNullOrEmpty rather than the whitespace checks used elsewhere, so a password
            // of spaces is accepted.
            if (String.IsNullOrEmpty(password))
            {
                throw new CreateAccountException("Password is required");
            }

            if (String.IsNullOrWhiteSpace(account.FirstName))
            {
                throw new CreateAccountException("First name is required");
            }

            if (String.IsNullOrWhiteSpace(account.LastName))
            {
                throw new CreateAccountException("Surname is required");
            }

            if (String.IsNullOrWhiteSpace(company.Name))
            {
                throw new CreateAccountException("Business name is required");
            }

            if (String.IsNullOrWhiteSpace(company.Telephone))
            {
                throw new CreateAccountException("Telephone is required");
            }

            // The account is created first because company creation takes the returned account; if
            // the company call throws, the account already exists.
            account = await Accounts.CreateAsync(account, password);

            company = await Companies.CreateAsync(company, account);
        }

        public async Task<Booking> CreateAccountAndBookSession(string firstName, string lastName, string email, string sessionID)
        {
            // The account is created without a password, and its returned Id is then used to book
            // the session with the App registration type.
            Account account = await Accounts.CreateAsync(new Account() { FirstName = firstName, LastName = lastName, Email = email });
            return await Bookings.BookAsync(account.Id, sessionID, RegistrationTypes.App);
        }

        public async Task<IEnumerable<Connection>> GetMembersAsync() {
            // Asks for page 1 with int.MaxValue per page so that every member comes back in one
            // request.
            ListResults<Connection> connections = await Connections.GetAsync(CompanyID, null, null, null, null, null, null, ConnectionTypes.Member, null, 1, int.MaxValue, null);

            // Keeps Accepted, Expired and Pending connections and drops any other status such as
            // Declined; Where is deferred, so the filter runs when the caller enumerates.
            IEnumerable<Connection> filteredConnections = connections.Results.Where(x =>
                x.Status == ConnectionStatuses.Accepted || x.Status == ConnectionStatuses.Expired ||
                x.Status == ConnectionStatuses.Pending);

            return filteredConnections;
        }

        [Obsolete]
        public async Task<IDictionary<string, IEnumerable<Connection>>> GetAccountsForCompanyIndexed()
        {
            IEnumerable<Connection> accounts = await GetMembersAsync();

            IDictionary<string, IEnumerable<Connection>> accountsByIndex = new Dictionary<string, IEnumerable<Connection>>();
            // The last index entry collects names whose first character is not itself a key.
            string otherIndex = Consts.ALPHABET_INDEX.Last();
            foreach (string index in Consts.ALPHABET_INDEX)
            {
                accountsByIndex[index] = new List<Connection>();
            }

            foreach (Connection account in accounts)
            {
                // Members with a null or empty last name are left out of every bucket.
                if (!String.IsNullOrEmpty(account.Account.LastName))
                {
                    // For a last name "smith" this gives "S", which joins that bucket if "S" is a
                    // key in ALPHABET_INDEX.
                    string firstChar = account.Account.LastName.Substring(0, 1).ToUpper();

                    if (!accountsByIndex.ContainsKey(firstChar))
                    {
                        ((List<Connection>)accountsByIndex[otherIndex]).Add(account);
                    }
                    else
                    {
                        ((List<Connection>)accountsByIndex[firstChar]).Add(account);
                    }
                }
            }

            return accountsByIndex;
        }

        public async Task<Company> GetCompany()
        {
            return await Companies.GetAsync(CompanyID);
        }

        public async Task<bool> UpdateAccountAsync(Account account)
        {
            await Accounts.UpdateAsync(account);
            // Returns true whenever the update call does not throw.
            return true;
        }

        public async Task<bool> UpdateCompany(Company company)
        {
            // True only when the update returns a non-null company.
            return (await Companies.UpdateAsync(company) != null);
        }

        public async Task<Subscription> GetSubscription()
        {
            ListResults<Subscription> subscriptions = await Subscriptions.GetAsync(companyId: CompanyID);

            // Returns the first subscription for the company, or null when there is none.
            return subscriptions.Results.FirstOrDefault();
        }

        public async Task<bool> RemoveAccountAsync(Connection connection)
        {
            // Deletes the member's connection to the company, not the account itself.
            await Connections.DeleteAsync(connection.Id);
            return true;
        }

        public async Task<bool> UpdateCompanyLogo(Company company, Stream stream, string filename, string mimeType)
        {
            await Companies.UploadLogoAsync(company.Id, stream, filename, mimeType);

            return true;
        }

        public async Task<Connection> AcceptNewMemberRequest(Connection connection)
        {
            // The status is set on the caller's object before the update, so it stays changed even
            // if the update call throws.
            connection.Status = ConnectionStatuses.Accepted;
            return await Connections.UpdateAsync(connection);
        }

        public async Task<Connection> DenyNewMemberRequest(Connection connection)
        {
            connection.Status = ConnectionStatuses.Declined;
            return await Connections.UpdateAsync(connection);
        }

        public async Task<ListResults<Payout>> GetPayoutsAsync(PayoutStatuses? status = default(PayoutStatuses?), int page = 1, int perPage = 10)
        {
            return await Payouts.GetAsync(CompanyID, status, "-date", page, perPage);
        }

        public async Task<Payout> GetPendingPayoutAsync()
        {
            // Sorted by "date" where GetPayoutsAsync passes "-date", with one result per page, so
            // this returns the first pending payout in that order, or null when none exist.
            ListResults<Payout> payoutListResults = await Payouts.GetAsync(CompanyID, PayoutStatuses.Pending, "date", 1, 1);

            return payoutListResults.Results.FirstOrDefault();
        }

        private string GeneratePassword()
        {
            return "BookF1t";
        }
    }
}
