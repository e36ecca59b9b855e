/*
 * Provider record that ProviderService reads back as JSON, either listed for a company or returned
 * after creation.
 */
using System;

namespace TelraZo.Services.Api.Locations
{
    public class Provider
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public long CompanyId { get; set; }

        public string Type { get; set; }

        public string AuthUrl { get; set; }

        public string SuccessUrl { get; set; }
    }
}
