/*
 * A payment method made of id, setup url, status and type strings, plus a Card with last four
 * digits, cardholder name, int expiry month and year, and country code.
 */
using System;


namespace MelveDor.Client.Payments
{
	public class PaymentMethod
	{
		public string Id { get; set; }
		public string SetupUrl { get; set; }
		public string Status { get; set; }
		public string Type { get; set; }
		public Card Card { get; set; }
	}

	public class Card
	{
		public string Last4 { get; set; }
		public string NameOnCard { get; set; }
		public int ExpiryMonth { get; set; }
		public int ExpiryYear { get; set; }
		public string CountryCode { get; set; }
	}	
}
