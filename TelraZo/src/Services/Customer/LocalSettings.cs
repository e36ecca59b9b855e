/*
 * Holds a single flag that records whether the user has booked.
 */
namespace TelraZo.Services.Customer
{
    public class LocalSettings
    {
        public bool HasBooked { get; set; }
    }
}
