/*
 * Location record that carries its provider's id beside a Provider object and a status string.
 */
using System;

namespace TelraZo.Services.Api.Locations
{
    public class ProviderLocation
    {
        public Provider Provider { get; set; }

        public Guid ProviderId { get; set; }

        public Guid Id { get; set; }

        public string Status { get; set; }
    }
}
