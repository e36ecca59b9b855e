/*
 * Translates between a numeric MelveDor id and a session id string, with one request in each
 * direction and the id placeholder used in both paths.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class MelveDorIdMaps : _Base
    {
        public MelveDorIdMaps(string baseUrl, string partnerKey)
            : base(baseUrl, partnerKey)
        {

        }

        public async Task<string> GetSessionIdAsync(long melveDorId)
        {
            var segs = new Dictionary<string, string> { { "id", melveDorId.ToString() } };
            var result = await GetOneAsync<object>("v1/melvedoridmap/gsid/{id}", segs);
            // The response is read as a plain object, and as yields null instead of throwing when
            // that object is not a string.
            return result as string;
        }

        public async Task<long> GetMelveDorIdAsync(string sessionId)
        {
            var segs = new Dictionary<string, string> { { "id", sessionId } };
            return await GetOneAsync<long>("v1/melvedoridmap/sid/{id}", segs);
        }
    }
}
