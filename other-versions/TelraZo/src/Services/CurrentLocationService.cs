/*
 * Location lookup reports its result through callbacks: a found delegate with a Location, or an
 * error delegate with the exception.
 */
using MelveDor.Client.v1.Model;
using System;

namespace TelraZo.Services
{
    public delegate void LocationError(Exception ex);
    public delegate void LocationFound(Location location);
    public interface ICurrentLocationService
    {
        void GetCurrentLocation(LocationFound found, LocationError error);
        bool CanUseLocation();
    }
}
