/*
 * Carries a booking id string; CreatePaymentOptions.Booking holds one of these.
 */
namespace MelveDor.Client.Payments
{
	public class BookingOptions
	{
		public string BookingId { get; set; }
	}
}
