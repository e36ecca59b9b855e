/*
 * Lists, creates and deletes a company's payout accounts. Every public method validates its input
 * with Guard first, so bad values throw before any _Base helper is called. Listing is paged.
 * Deletion addresses one account through company and account id path segments.
 */
namespace MelveDor.Client.Payments
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using MelveDor.Client.v1;

    public class PayoutAccounts : _Base
    {
        private const string ROUTE = "v2/payoutaccounts";

        public PayoutAccounts(String baseUrl, String partnerKey)
            : base(baseUrl, partnerKey)
        {
        }

        public async Task<ListResults<PayoutAccount>> GetAsync(GetPayoutAccountOptions options)
        {
            Guard.ThrowIfNull(options, "options");
            // CompanyId, Page and PerPage must each be at least 1, so paging starts at 1 and Page
            // 0 throws here.
            Guard.ThrowIfLessThan(options.CompanyId, 1, "CompanyId");
            Guard.ThrowIfLessThan(options.Page, 1, "Page");
            Guard.ThrowIfLessThan(options.PerPage, 1, "PerPage");

            // Numbers are converted to strings before they enter the dictionary; for example,
            // CompanyId 42 is stored as "42".
            var parameters = new Dictionary<String, Object>()
            {
                { "company_id", options.CompanyId.ToString() },
                { "page", options.Page.ToString() },
                { "per_page", options.PerPage.ToString() }
            };
            
            // Unlike the other list calls, this one uses GetListAsync and returns a ListResults
            // wrapper rather than a bare sequence.
            return await GetListAsync<PayoutAccount>(ROUTE, null, parameters);
        }

        public async Task<PayoutAccount> CreateAsync(CreatePayoutAccountOptions options)
        {
            Guard.ThrowIfNull(options, "options");
            // Token must be set and CompanyId must be positive; the whole options object then
            // becomes the POST body.
            Guard.ThrowIfNull(options.Token, "Token");
            Guard.ThrowIfLessThan(options.CompanyId, 1, "CompanyId");

            return await PostAsync<PayoutAccount>(ROUTE, options);
        }

        public async Task DeleteAsync(long companyId, String payoutAccountId)
        {
            Guard.ThrowIfNull(payoutAccountId, "payoutAccountId");
            Guard.ThrowIfLessThan(companyId, 1, "companyId");
            Guard.ThrowIfNull(payoutAccountId, "payoutAccountId");

            // The {company_id} and {id} placeholders in the route are filled from the dictionary
            // entries with the same keys.
            await DeleteAsync(ROUTE + "/{company_id}/{id}", new Dictionary<String, String>()
            {
                { "company_id", companyId.ToString() },
                { "id", payoutAccountId }
            });
        }
    }
}
