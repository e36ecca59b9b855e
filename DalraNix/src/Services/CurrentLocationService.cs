/*
 * Gets the device's location once through Android's LocationManager and reports it through the
 * caller's callbacks. GetCurrentLocation and CanUseLocation both pick a provider lazily before
 * use, and store it in static fields that every instance shares. GetCurrentLocation keeps the
 * callbacks and registers this object as the listener. OnLocationChanged then unregisters on the
 * first non-null fix and passes its latitude and longitude to the found callback.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Java.Lang;
using TelraZo.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Location = MelveDor.Client.v1.Model.Location;

namespace DalraNix.Services
{
    public class CurrentLocationService : Java.Lang.Object, ICurrentLocationService, ILocationListener
    {

        public static LocationManager _locManager;
        public static string _locProvider;
        LocationFound _found;
        LocationError _error;

        public CurrentLocationService()
        {
        }

        public void GetCurrentLocation(LocationFound found, LocationError error)
        {
            InitLocationProvider();
            _found = found;
            _error = error;
            try
            {
                // Asks for an update at most every 1000 ms and after at least 1 m of movement.
                // The first location found removes the registration again.
                _locManager.RequestLocationUpdates(_locProvider, 1000, 1, this);
            }
            catch (global::System.Exception e)
            {
                error?.Invoke(e);
            }
        }

        public bool CanUseLocation()
        {
            InitLocationProvider();
            return _locProvider != null;
        }

        private void InitLocationProvider()
        {
            // A provider is picked only while none is stored. If no provider matched, the lookup
            // runs again on every later call.
            if (_locProvider == null)
            {
                _locManager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
                var locationCriteria = new Criteria { Accuracy = Accuracy.Fine };
                // Passing true limits the result to providers that are currently enabled.
                var locationProviders = _locManager.GetProviders(locationCriteria, true);
                if (locationProviders.Any())
                {
                    // When several providers match, the first one in the list is used.
                    _locProvider = locationProviders.First();
                }
            }
        }

        public void OnLocationChanged(Android.Locations.Location location)
        {
            if (location != null && _found != null)
            {
                // Updates are removed before geocoding, so only the first fix reaches the
                // callbacks.
                _locManager.RemoveUpdates(this);
                try
                {
                    var geoCoder = new Geocoder(Application.Context);
                    IList<Address> addressList = geoCoder.GetFromLocation(location.Latitude, location.Longitude, 1);
                    string address = "Use current location";

                    if (addressList.Any())
                        address = $"{addressList.First().SubLocality}, {addressList.First().Locality}";

                    _found(new Location { Latitude = location.Latitude, Longitude = location.Longitude });
                }
                catch (IOException iox)
                {
                    // Only an IOException goes to the error callback. Any other exception from
                    // geocoding is not caught here.
                    _error?.Invoke(iox);
                }
            }
        }

        /// <summary>
        /// Provider changes are ignored. If the provider is disabled, neither callback runs.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }
    }
}
