/*
 * Gets, cancels and claims a reservation identified by its string code, which fills the code
 * placeholder in every path. Cancelling goes through DeleteAsync, and claiming posts with no body
 * and returns the resulting Reservation.
 */
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class Reservations : _Base
    {
        public Reservations(string baseUrl, string partnerKey) : base(baseUrl, partnerKey)
        {
        }
        public async Task<Reservation> GetAsync(string code)
        {
            return await GetOneAsync<Reservation>("v1/reservations/{code}", new Dictionary<string, string> { { "code", code } });
        }

        public async Task CancelAsync(string code)
        {
            await DeleteAsync("v1/reservations/{code}", new Dictionary<string, string> { { "code", code } });
        }
        
        public async Task<Reservation> ClaimAsync(string code)
        {
            return await PostAsync<Reservation>("v1/reservations/{code}/claim", null, new Dictionary<string, string> { { "code", code } });
        }
    }
}
