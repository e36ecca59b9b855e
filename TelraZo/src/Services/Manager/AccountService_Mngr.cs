/*
 * Manager-side operations scoped to the company id held in storage by the base class: company
 * profile, logo and verification, subscription, payouts and charges, customer membership
 * connections, and account creation. Most methods are a single call through a base-class API
 * client, and they act on whatever token and company id are stored at call time. Register
 * validates locally, then creates the account before the company.
 */
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using TelraZo.Services.Exceptions;
using TelraZo.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MelveDor.Api.Constants;

namespace TelraZo.Services.Manager
{
    public class AccountService_Mngr : AccountService, IAccountService_Mngr
    {
        public AccountService_Mngr(IStorageService storeService, IPushNotificationService pushNotificationService)
            : base(storeService, pushNotificationService)
        { }


        public async Task UpdateCompanyVerificationAsync(VerificationDetails verification)
        {
            await base.Companies.UpdateCompanyVerificationAsync(base.CompanyID, verification);
        }

        /// <summary>
        /// Lists charges by the stored company, with the account id left null, ten at a time. Pass
        /// the id of the last charge already fetched as before to get the next batch.
        /// </summary>
        public async Task<IList<MelveDor.Client.Payments.PaymentCharge>> GetPaymentsAsync(string before = null)
        {
            return await base.Payments.ListChargesAsync(null, base.CompanyID, before, 10);
        }

        /// <summary>
        /// Checks run in order and the first failure throws, so only one message is reported at a
        /// time. The password uses IsNullOrEmpty, so a whitespace-only password passes. The email
        /// test only needs an '@': 'a@' passes, while 'a.example' fails.
        /// </summary>
        public async Task Register(Account account, string password, Company company)
        {
            /// Do this ourselves; we can check the error responses from the API
            /// later on, once they're more sure of them themselves
            if (account == null || company == null)
            {
                throw new ArgumentNullException();
            }

            if (string.IsNullOrWhiteSpace(account.Email))
            {
                throw new CreateAccountException("Email address is required.");
            }
            if (!account.Email.Contains("@"))
            {
                throw new CreateAccountException("Email address is invalid");
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new CreateAccountException("Password is required");
            }

            if (string.IsNullOrWhiteSpace(account.FirstName))
            {
                throw new CreateAccountException("First name is required");
            }

            if (string.IsNullOrWhiteSpace(account.LastName))
            {
                throw new CreateAccountException("Surname is required");
            }

            if (string.IsNullOrWhiteSpace(company.Name))
            {
                throw new CreateAccountException("Business name is required");
            }

            if (string.IsNullOrWhiteSpace(company.Telephone))
            {
                throw new CreateAccountException("Telephone is required");
            }

            // The account is created first because company creation is given the account returned
            // by the API, not the one passed in.
            account = await Accounts.CreateAsync(account, password);
            company = await Companies.CreateAsync(company, account);
        }

        /// <summary>
        /// Creates an account with no password from the given names and email, then books the
        /// session as a managed registration under the id the API assigned.
        /// </summary>
        public async Task<Booking> CreateAccountAndBookSession(string firstName, string lastName, string email, string sessionID)
        {
            var account = new Account()
            {
                FirstName = firstName,
                LastName = lastName,
                Email = email
            };

            var createdAccount = await Accounts.CreateAsync(account);
            return await Bookings.BookAsync(createdAccount.Id, sessionID, RegistrationTypes.Managed);            
        }

        /// <summary>
        /// The API call runs once, and the filter is applied lazily on each enumeration. Only
        /// Accepted, Managed and New connections are kept, so Denied requests drop out.
        /// </summary>
        public async Task<IEnumerable<Connection>> GetMembersAsync()
        {
            var result = await Connections.GetAsync(companyId: CompanyID, type: ConnectionTypes.Customer);

            return from r in result.Results
                   where r.Status == ConnectionStatuses.Accepted || r.Status == ConnectionStatuses.Managed || r.Status == ConnectionStatuses.New
                   select r;
        }

        /// <summary>
        /// Each entry of Consts.ALPHABET_INDEX starts with an empty list, and the last entry also
        /// collects names whose upper-cased first letter has no bucket. For example, 'smith' gives
        /// key 'S'; if 'S' is not an entry, the member goes into the last entry's list. Members
        /// with an empty last name are left out.
        /// </summary>
        [System.Obsolete]
        public async Task<IDictionary<string, IEnumerable<Connection>>> GetAccountsForCompanyIndexed()
        {
            var members = await GetMembersAsync();
            var membersByIndex = new Dictionary<string, IEnumerable<Connection>>();

            var otherIndex = Consts.ALPHABET_INDEX.Last();
            foreach (var ch in Consts.ALPHABET_INDEX)
            {
                membersByIndex[ch] = new List<Connection>();
            }

            foreach (var member in members)
            {
                if (string.IsNullOrEmpty(member.Account.LastName)) continue;
                string key = member.Account.LastName.Substring(0, 1).ToUpper();
                if (!membersByIndex.ContainsKey(key))
                {                    
                    ((List<Connection>)membersByIndex[otherIndex]).Add(member);
                }
                else
                {
                    ((List<Connection>)membersByIndex[key]).Add(member);
                }
            }

            return membersByIndex;
        }

        public async Task<Company> GetCompany()
        {
            return await base.Companies.GetAsync(base.CompanyID);
        }

        public async Task<bool> UpdateAccountAsync(Account account)
        {
            await Accounts.UpdateAsync(account);
            return true;
        }

        public async Task<bool> UpdateCompany(Company company)
        {
            return await Companies.UpdateAsync(company) != null;
        }

        public async Task<Subscription> GetSubscription()
        {
            return (await Subscriptions.GetAsync(companyId: CompanyID)).Results.FirstOrDefault();
        }

        /// <summary>
        /// Removes the member by deleting the connection by its id; the accounts API is not called.
        /// </summary>
        public async Task<bool> RemoveAccountAsync(Connection connection)
        {
            await base.Connections.DeleteAsync(connection.Id);
            return true;
        }

        public async Task<bool> UpdateCompanyLogo(Company company, Stream stream, string filename, string mimeType)
        {
            await base.Companies.UploadLogoAsync(company.Id, stream, filename, mimeType);
            return true;
        }

        /// <summary>
        /// Sets the status on the caller's object before saving, so that object reads Accepted even
        /// if the update throws.
        /// </summary>
        public async Task<Connection> AcceptNewMemberRequest(Connection connection)
        {
            connection.Status = ConnectionStatuses.Accepted;
            return await Connections.UpdateAsync(connection);
        }

        /// <summary>
        /// As for accepting, but with Denied, which GetMembersAsync then filters out.
        /// </summary>
        public async Task<Connection> DenyNewMemberRequest(Connection connection)
        {
            connection.Status = ConnectionStatuses.Denied;
            return await Connections.UpdateAsync(connection);
        }


        public async Task<MelveDor.Client.ListResults<MelveDor.Client.v1.Model.Payments.Payout>> GetPayoutsAsync(
            PayoutStatuses? status = null, int page = 1, int perPage = 10)
        {
            return await Payouts.GetAsync(CompanyID, status, "-date", page, perPage);
        }

        /// <summary>
        /// Requests one New payout on page 1, sorted by 'date', and returns it, or null when there
        /// is none.
        /// </summary>
        public async Task<Payout> GetPendingPayoutAsync()
        {
            return (await Payouts.GetAsync(CompanyID, PayoutStatuses.New, "date", 1, 1)).Results.FirstOrDefault();
        }

        public async Task<Verification> CheckForVerificationAsync(Company company, string successUrl, string failureUrl)
        {
            return await Companies.CheckVerificationAsync(company.Id, new CheckVerificationOptions()
            {
                SuccessUrl = successUrl,
                FailureUrl = failureUrl
            });
        }
    }
}
