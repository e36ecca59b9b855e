/*
 * Turns a free-text location, or a set of structured address fields, into query parameters for one
 * of two lookup endpoints. Each method returns only the list of matching Location records and
 * drops any paging data the list response carries. Neither method passes path segments, so each
 * endpoint path is used exactly as written.
 */
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDor.Client.v1
{
    public class GeoLocation : _Base
    {
        public GeoLocation(string url, string partnerKey) : base(url, partnerKey)
        {
        }

        public async Task<IList<Location>> LookupLocationAsync(string location)
        {
            // The raw string goes in under the single key location with no blank check, unlike the
            // address lookup below.
            var parameters = new Dictionary<string, object> { { "location", location } };
            var results = await GetListAsync<Location>("v1/address/locationlookup", null, parameters);
            return results.Results;
        }

        public async Task<IList<Location>> LookupAddressAsync(string address1 = null, string address2 = null, string address3 = null, string address4 = null, string postcode = null, string country = null)
        {
            // A field is added under its address.-prefixed key only when it has visible text, so
            // null or "  " is left out. If every argument is omitted, the dictionary stays empty
            // and the request carries no parameters.
            var parameters = new Dictionary<string, object>();
            if (!string.IsNullOrWhiteSpace(address1))
                parameters.Add("address.address1", address1);
            if(!string.IsNullOrWhiteSpace(address2))
                parameters.Add("address.address2", address2);
            if (!string.IsNullOrWhiteSpace(address3))
                parameters.Add("address.address3", address3);
            if(!string.IsNullOrWhiteSpace(address4))
                parameters.Add("address.address4", address4);
            if(!string.IsNullOrWhiteSpace(postcode))
                parameters.Add("address.postcode", postcode);
            if(!string.IsNullOrWhiteSpace(country))
                parameters.Add("address.country", country);
            var results = await GetListAsync<Location>("v1/address/lookup", null, parameters);
            return results.Results;
        }
    }
}
