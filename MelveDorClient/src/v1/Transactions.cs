/*
 * Fetches one transaction by its numeric id, which is written as a decimal string into the
 * transaction_id route segment.
 */
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    /// <summary>
    /// Read-only access to single payment transactions by numeric id.
    /// </summary>
    public class Transactions : _Base
    {
        public Transactions(string baseUrl, string partnerKey) : base(baseUrl, partnerKey)
        {
        }

        public async Task<Transaction> GetAsync(long transaction_id)
        {
            // The long is formatted with ToString, so id 42 makes the route v1/transactions/42.
            var segments = new Dictionary<string, string> { { "transaction_id", transaction_id.ToString() } };
            return await GetOneAsync<Transaction>("v1/transactions/{transaction_id}", segments);

        }
    }
}
