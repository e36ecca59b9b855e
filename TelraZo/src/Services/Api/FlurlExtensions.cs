/*
 * Fluent helpers that build platform requests in a fixed order. A Url first becomes a request with
 * a 30-second timeout, then gets the partner and account key headers, then optionally an expand
 * query parameter. WithMelveDorOptions must come first, because it is the only helper here that
 * turns a Url into an IFlurlRequest.
 */
using Flurl.Http;
using System.Collections.Generic;
using System.Linq;
using Flurl;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;

namespace TelraZo.Services.Api
{
    internal static class FlurlExtensions
    {
        internal static IFlurlRequest WithMelveDorOptions(this Url url)
        {
            // Flurl reads this integer as seconds.
            return url.WithTimeout(30);
        }

        /// <summary>
        /// The header name defaults to the partner-key header, and callers may pass another name.
        /// </summary>
        internal static IFlurlRequest WithMelveDorPartnerKey(this IFlurlRequest request, string value, string key = "x-melvedor-partnerkey")
        {
            return request.WithHeader(key, value);
        }

        internal static IFlurlRequest WithMelveDorAccountKey(this IFlurlRequest request, string value, string key = "x-melvedor-apikey")
        {
            return request.WithHeader(key, value);
        }

        internal static IFlurlRequest WithGetRequestOptions(this IFlurlRequest request, MelveDorRequestOptions options = null)
        {
            if (options != null && options.Expand != null)
            {
                // Joins the names with commas, so ["company","location"] becomes
                // expand=company,location. An empty but non-null list still sends expand with an
                // empty value.
                request = request.SetQueryParam("expand", string.Join(",", options.Expand));
            }

            return request;
        }

        /// <summary>
        /// Works like WithGetRequestOptions but takes the name list directly instead of an options
        /// object.
        /// </summary>
        internal static IFlurlRequest WithExpandOptions(this IFlurlRequest request, IEnumerable<string> options = null)
        {
            if (options != null)
            {
                request = request.SetQueryParam("expand", string.Join(",", options));
            }

            return request;
        }
    }

    public class MelveDorRequestOptions
    {
        public MelveDorRequestOptions()
        {
            // Starting with an empty list lets callers Add names without a null check.
            Expand = new List<string>();
        }

        public IList<string> Expand { get; set; }
    }
}
