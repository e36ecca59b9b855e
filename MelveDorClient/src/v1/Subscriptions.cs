/*
 * Reads single subscriptions or paged lists of them, and extends a subscription's free trial. Also
 * completes 3D Secure confirmation for a transaction, which posts to a transactions path rather
 * than a subscriptions path and returns the resulting Transaction.
 */
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class Subscriptions : _Base
    {
        public Subscriptions(string baseUrl, string partnerKey)
            : base(baseUrl, partnerKey)
        {
        }

        public async Task<Subscription> GetAsync(long subscriptionId)
        {
            var s = new Dictionary<string, string> { { "subscription_id", subscriptionId.ToString() } };
            return await GetOneAsync<Subscription>("v1/subscriptions/{subscription_id}", s);
        }

        public async Task<ListResults<Subscription>> GetAsync(long? companyId = null, int page = 1, int perPage = 10)
        {
            // The paging keys page and per_page are written directly, defaulting to page 1 of 10,
            // before the optional company filter is added.
            var p = new Dictionary<string, object>
            {
                { "page", page },
                { "per_page", perPage }
            };
            AddOptional(p, "company_id", companyId);
            return await GetListAsync<Subscription>("v1/subscriptions", null, p);
        }

        public async Task<Transaction> Confirm3dAuthAsync(long transactionId, string md, string paRes)
        {
            var segments = new Dictionary<string, string>();
            segments.Add("id", transactionId.ToString());
            // The body carries paRes under the key pARes and md under md, both as given.
            var r = await PostAsync<Transaction>(
                "v1/transactions/{id}/3dsecure",
                new
                {
                    pARes = paRes,
                    md = md
                },
                segments);
            return r;
        }

        public async Task<Subscription> ExtendFreeTrialAsync(long subscriptionId)
        {
            var segments = new Dictionary<string, string> { { "subscription_id", subscriptionId.ToString() } };
            // No body is sent, so the subscription id in the path is the whole request, and the
            // updated Subscription comes back.
            return await PutAsync<Subscription>(
                "v1/subscriptions/{subscription_id}/extendfreetrial",
               null,
                segments);
        }
    }
}
