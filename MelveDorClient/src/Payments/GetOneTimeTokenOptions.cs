/*
 * Carries a single one-time token string and nothing else.
 */
namespace MelveDor.Client.Payments
{
	public class GetOneTimeTokenOptions
	{
		public string OneTimeToken { get; set; }
	}
}
