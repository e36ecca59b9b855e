// Stand-in for Android.Locations on the phone stand-in: one GPS provider that reports the location the console sets.
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidStandIn;

namespace Android.Locations
{
    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2 }
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
    }

    public class Location : Java.Lang.Object
    {
        public Location (string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged (Location location);
        void OnProviderDisabled (string provider);
        void OnProviderEnabled (string provider);
        void OnStatusChanged (string provider, [GeneratedEnum] Availability status, Bundle extras);
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        internal readonly List<ILocationListener> Listeners = new List<ILocationListener> ();

        public IList<string> GetProviders (Criteria criteria, bool enabledOnly) => new List<string> { GpsProvider };

        /// <summary>The listener hears the phone's location now (when it has one) and whenever the console moves it.</summary>
        public void RequestLocationUpdates (string provider, long minTime, float minDistance, ILocationListener listener)
        {
            if (!Listeners.Contains (listener)) Listeners.Add (listener);
            var here = Device.Current.Location;
            if (here != null) Device.Current.Post (() => listener.OnLocationChanged (here));
        }

        public void RemoveUpdates (ILocationListener listener) => Listeners.Remove (listener);
    }

    public class Address : Java.Lang.Object
    {
        public string FeatureName { get; set; }
        public string CountryName { get; set; }
        public string SubLocality { get; set; }
        public string Locality { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>There is no geocoding service on this phone: a place looked up by name is taken to be where the phone
    /// is, in the country of the phone's region (Android's en-US when the machine has none), and a position has no address.</summary>
    public sealed class Geocoder : Java.Lang.Object
    {
        public Geocoder (Context context) { }
        public IList<Address> GetFromLocation (double latitude, double longitude, int maxResults) => new List<Address> ();

        public IList<Address> GetFromLocationName (string locationName, int maxResults)
        {
            var here = Device.Current.Location;
            var region = System.Globalization.RegionInfo.CurrentRegion;
            return new List<Address> { new Address { FeatureName = locationName, CountryName = region.Name == "IV" ? "United States" : region.EnglishName,
                Latitude = here?.Latitude ?? 0, Longitude = here?.Longitude ?? 0 } };
        }
    }
}
