/*
 * Abstract base for the location API services that adds nothing to the storage-backed base
 * service. Its constructor is internal, so only code that can see internal members can derive from
 * it.
 */
using Flurl;
using Flurl.Http;
using MelveDor.Api.Constants;
using MelveDor.Client.v1;
using MelveDor.Client.v1.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net.Http;

namespace TelraZo.Services.Api
{
    public abstract class BaseApiService : _BaseService
    {
        internal BaseApiService(IStorageService storage) : base(storage)
        {
        }
    }
}
