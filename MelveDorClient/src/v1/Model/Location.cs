/*
 * Holds a point as latitude and longitude doubles, together with its address text.
 */
namespace MelveDor.Client.v1.Model
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
    }
}
