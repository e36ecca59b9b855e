/*
 * Request body that Payments.CreateAsync posts whole: account id, amount and currency, an optional
 * destination company and recipient, description, metadata, token, and booking and subscription
 * sub-options, with a PaymentType that starts as SingleBooking.
 */
using System.Collections.Generic;

namespace MelveDor.Client.Payments
{
	public class CreatePaymentOptions
	{
		public enum PaymentTypes
		{
			SingleBooking,
			Subscription,

			/// <summary>
			/// Booking is an alias of SingleBooking, so both hold 0 and compare equal.
			/// </summary>
			Booking = SingleBooking
		}

		public long AccountId { get; set; }
		public string Currency { get; set; }
		public long Amount { get; set; }
        public long? DestinationCompanyId { get; set; }
        public string RecipientId { get; set; }
		public string Description { get; set; }
		public Dictionary<string, string> Metadata { get; set; }
		public string Token { get; set; }
		public BookingOptions Booking { get; set; }
		public SubscriptionOptions Subscription { get; set; }
		public PaymentTypes PaymentType { get; set; } = PaymentTypes.SingleBooking; 
	}
}
