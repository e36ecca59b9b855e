/*
 * Pairs a token string with a redirect url; either may be null.
 */
namespace MelveDor.Client.Payments
{
	public class OneTimeToken
	{
		public string Token { get; set; }
		public string RedirectUrl { get; set; }
	}
}
