/*
 * Holds one optional provider id, which is null when none is given.
 */
using System;

namespace TelraZo.Services.Api.Locations
{
    public class CreateLocationOptions
    {
        public Guid? ProviderId { get; set; }
    }
}
