/*
 * Pairs a customer Guid with a token string for a payment method.
 */
using System;


namespace MelveDor.Client.Payments
{
	public class CreatePaymentMethodOptions
	{
        public Guid CustomerId { get; set; }
		public string Token { get; set; }
	}
}
