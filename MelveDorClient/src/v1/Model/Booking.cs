using MelveDor.Api.Constants;

namespace MelveDor.Client.v1.Model
{
    public class Booking
    {
        public long Id { get; set; }
        public BookingTypes Status { get; set; }
        public Session Session { get; set; }
        public Account Account { get; set; }
        /// <summary>
        /// What is still to pay, in minor units of the session's currency.
        /// </summary>
        public decimal ChargeAmount { get; set; }
    }
}
