/*
 * Gets the join link for a virtual class. ConnectAsync parses the session id into a class id, then
 * sends a GET to the locations endpoint's connect path. The request carries that id as class_id,
 * the partner key and the base service's ApiToken as the account key. It reads the JSON reply into
 * a VirtualClassConnection.
 */
using Flurl;
using Flurl.Http;
using MelveDor.Client.v1.Model;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace TelraZo.Services.Api.Locations
{
    public class ProviderLocationsService : BaseApiService
    {
        public const string LOCATIONS_ENDPOINT = "/locations/v3/location";

        public ProviderLocationsService(IStorageService storage) : base(storage)
        {
        }

        public async Task<VirtualClassConnection> ConnectAsync(string sessionId)
        {
            // An id that does not parse fails here rather than asking for class 0.
            if (!Session.TryParseSessionId(sessionId, out long classId, out int classIndex))
                throw new ArgumentException("Not a session id: " + sessionId, nameof(sessionId));
            // Flurl keeps exactly one slash between segments, so class id 123 gives <api
            // url>/locations/v3/location/connect?class_id=123. By Flurl's default, a non-success
            // status comes back as a FlurlHttpException.
            return await SharedAppSettings.Current.PLATFORM_APIURL
                .AppendPathSegment(LOCATIONS_ENDPOINT)
                .AppendPathSegment("connect")
                .SetQueryParam("class_id", classId)
                .WithMelveDorOptions()
                .WithMelveDorPartnerKey(SharedAppSettings.Current.PLATFORM_PARTNERKEY)
                .WithMelveDorAccountKey(ApiToken)
                .GetJsonAsync<VirtualClassConnection>();
        }


    }
}
