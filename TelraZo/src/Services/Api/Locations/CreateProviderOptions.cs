/*
 * Request body that ProviderService.CreateAsync posts as JSON to create a provider.
 */
using System;

namespace TelraZo.Services.Api.Locations
{
    public class CreateProviderOptions
    {
        public long? CompanyId { get; set; }
        public string Type { get; set; }
        public string SuccessUrl { get; set; }
    }
}
