/*
 * Manager-side account contract built on IAccountService. It covers registration, members and
 * member requests, company details and logo, subscription, payments, verification and payouts.
 * Member lists come back flat or grouped by string key in a dictionary. Several methods take or
 * return Connection objects, so accepting, denying or removing a member works on a connection the
 * caller already holds.
 */
using MelveDor.Api.Constants;
using MelveDor.Client;
using MelveDor.Client.Payments;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using TelraZo.Services;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace TelraZo.Services.Manager
{
    public interface IAccountService_Mngr : IAccountService
    {
        Task Register(Account account, string password, Company company);
        Task<bool> ResetPassword(string email);
        Task<IEnumerable<Connection>> GetMembersAsync();
        /// <summary>
        /// Returns connections grouped under string keys rather than as one flat list.
        /// </summary>
        Task<IDictionary<string, IEnumerable<Connection>>> GetAccountsForCompanyIndexed();
        Task<bool> UpdateAccountAsync(Account account);
        Task<Company> GetCompany();
        Task<bool> UpdateCompany(Company company);

        Task<Subscription> GetSubscription();

        Task<bool> RemoveAccountAsync(Connection connection);

        Task<bool> UpdateCompanyLogo(Company company, Stream stream, string filename, string mimeType);

        Task<Connection> AcceptNewMemberRequest(Connection connection);

        Task<Connection> DenyNewMemberRequest(Connection connection);

        /// <summary>
        /// Creates an account from a name and email and books it into the given session in one
        /// call.
        /// </summary>
        Task<Booking> CreateAccountAndBookSession(string firstName, string lastName, string email, string sessionID);

        Task<IList<PaymentCharge>> GetPaymentsAsync(string before = null);


        Task UpdateCompanyVerificationAsync(VerificationDetails verification);
        /// <summary>
        /// Takes success and failure URLs along with the company.
        /// </summary>
        Task<Verification> CheckForVerificationAsync(Company company, string successUrl, string failureUrl);

        /// <summary>
        /// Defaults give the first page of 10 payouts with no status filter.
        /// </summary>
        Task<ListResults<Payout>> GetPayoutsAsync(PayoutStatuses? status = null, int page = 1, int perPage = 10);
        Task<Payout> GetPendingPayoutAsync();
    }
}
