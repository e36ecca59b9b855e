/*
 * Holds a room's numeric id and its display name from the v1 API.
 */
namespace MelveDor.Client.v1.Model
{
    public class Room
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
