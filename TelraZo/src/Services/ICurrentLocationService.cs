/*
 * Reports the device location through callbacks: success goes to LocationFound and failure to
 * LocationError.
 */
using MelveDor.Client.v1.Model;
using System;

namespace TelraZo.Services
{
    public delegate void LocationFound(Location location);

    public delegate void LocationError(Exception ex);

    public interface ICurrentLocationService
    {
        void GetCurrentLocation(LocationFound found, LocationError error);

        bool CanUseLocation();
    }
}
