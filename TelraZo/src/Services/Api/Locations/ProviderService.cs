/*
 * Lists and creates providers at the provider endpoint. Both methods use the same chain: a
 * timeout, then the partner key, then ApiToken as the account key. GetAsync sends a GET filtered
 * by company and reads a JSON array. CreateAsync posts the options as a JSON body and reads back
 * the created Provider.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using MelveDor.Client.v1.Model;

namespace TelraZo.Services.Api.Locations
{
    public class ProviderService : BaseApiService
    {
        public const string PROVIDERS_ENDPOINT = "/locations/v3/provider";
        public ProviderService(IStorageService storage) : base(storage)
        {
        }

        public async Task<IEnumerable<Provider>> GetAsync(long companyId)
        {
            // company_id goes in the query string, so company 42 gives <api
            // url>/locations/v3/provider?company_id=42.
            return await SharedAppSettings.Current.PLATFORM_APIURL
                .AppendPathSegment(PROVIDERS_ENDPOINT)
                .SetQueryParam("company_id", companyId)
                .WithMelveDorOptions()
                .WithMelveDorPartnerKey(SharedAppSettings.Current.PLATFORM_PARTNERKEY)
                .WithMelveDorAccountKey(ApiToken)
                .GetJsonAsync<IEnumerable<Provider>>();
        }

        public async Task<Provider> CreateAsync(CreateProviderOptions options)
        {
            // The options object is serialized as the request body; by Flurl's default a
            // non-success reply throws a FlurlHttpException.
            return await SharedAppSettings.Current.PLATFORM_APIURL
                .AppendPathSegment(PROVIDERS_ENDPOINT)
                .WithMelveDorOptions()
                .WithMelveDorPartnerKey(SharedAppSettings.Current.PLATFORM_PARTNERKEY)
                .WithMelveDorAccountKey(ApiToken)
                .PostJsonAsync(options)
                .ReceiveJson<Provider>();
        }
    }
}
