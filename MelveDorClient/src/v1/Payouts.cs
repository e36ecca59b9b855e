/*
 * Lists payouts for one required company, with an optional status filter, paging and a sort key
 * that defaults to date.
 */
using MelveDor.Api.Constants;
using MelveDor.Client.v1.Model.Payments;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class Payouts : _Base
    {
        public Payouts(string baseUrl, string partnerKey) : base(baseUrl, partnerKey)
        { }
        /// <summary>
        /// The company id is required. The status filter is added only through AddOptional.
        /// </summary>
        public async Task<ListResults<Payout>> GetAsync(
            long companyId,
            PayoutStatuses? status = null,
            string sort = "date",
            int page = 1,
            int perPage = 1)
        {
            // company_id is added unconditionally, unlike status. perPage defaults to one, so a
            // call with default arguments asks for pages of a single payout.
            var p = new Dictionary<string, object> { { "company_id", companyId } };
            AddOptional(p, "status", status);
            AddPaging(p, page, perPage);
            AddSorting(p, sort);
            return await GetListAsync<Payout>("v1/payouts", null, p);
        }
    }
}
