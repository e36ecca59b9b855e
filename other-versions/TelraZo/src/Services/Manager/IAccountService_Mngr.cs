/*
 * Adds manager account actions to the shared contract: registering an account with a company,
 * handling members and new-member requests, company details and logo upload, subscription,
 * payments, verification and payouts.
 */
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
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
        /// Members come back grouped in a dictionary keyed by string.
        /// </summary>
        Task<IDictionary<string, IEnumerable<Connection>>> GetAccountsForCompanyIndexed();
        Task<bool> UpdateAccountAsync(Account account);
        Task<Company> GetCompany();
        Task<bool> UpdateCompany(Company company);
		Task<Subscription> GetSubscription();
        Task<bool> RemoveAccountAsync(Connection connection);
        /// <summary>
        /// Logo upload takes the raw stream together with its file name and MIME type.
        /// </summary>
        Task<bool> UpdateCompanyLogo(Company company, System.IO.Stream stream, string filename, string mimeType);
        Task<Connection> AcceptNewMemberRequest(Connection connection);
        Task<Connection> DenyNewMemberRequest(Connection connection);
        /// <summary>
        /// Creates an account from name and email and books the given session for it in one call,
        /// returning the booking.
        /// </summary>
        Task<Booking> CreateAccountAndBookSession(string firstName, string lastName, string email, string sessionID);
        Task<IList<PaymentCharge>> GetPaymentsAsync(string before = null);
        Task UpdateCompanyVerificationAsync(MelveDor.Client.v1.Model.Payments.VerificationDetails verification);
        /// <summary>
        /// Payouts are paged: with no arguments, status is null, page is 1 and perPage is 10.
        /// </summary>
        Task<MelveDor.Client.ListResults<MelveDor.Client.v1.Model.Payments.Payout>> GetPayoutsAsync(MelveDor.Api.Constants.PayoutStatuses? status = default(MelveDor.Api.Constants.PayoutStatuses?), int page = 1, int perPage = 10);
        Task<MelveDor.Client.v1.Model.Payments.Payout> GetPendingPayoutAsync();
    }
}
