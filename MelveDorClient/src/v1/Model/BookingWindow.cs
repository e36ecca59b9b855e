namespace MelveDor.Client.v1.Model
{
    /// <summary>
    /// When a company's classes can be booked: from Opens minutes before the start until Closes
    /// minutes before it.
    /// </summary>
    public class BookingWindow
    {
        public bool IsActive { get; set; }
        public int Opens { get; set; }
        public int Closes { get; set; }
    }
}
