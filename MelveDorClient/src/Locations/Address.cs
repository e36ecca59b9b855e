/*
 * Serializable address made of four free-text lines, a postcode and a country, all plain strings
 * that may be null.
 */
using System;

namespace MelveDor.Client.Locations
{
	[Serializable]
	public class Address
	{
		public string Address1 { get; set; }

		public string Address2 { get; set; }

		public string Address3 { get; set; }

		public string Address4 { get; set; }

		public string Postcode { get; set; }

		public string Country { get; set; }
	}
}
