/*
 * Implements ILocationService with a parameterless constructor and no other members.
 */
using TelraZo.Services.Exceptions;
using MelveDor.Client.v1.Model;

namespace TelraZo.Services
{
    public class LocationService : ILocationService
    {
        public LocationService()
        {

        }
    }
}
