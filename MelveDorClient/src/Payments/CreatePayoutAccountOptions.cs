/*
 * Pairs a company id, zero unless set, with a token string.
 */
namespace MelveDor.Client.Payments
{
	public class CreatePayoutAccountOptions
	{
        public long CompanyId { get; set; }
        public string Token { get; set; }
	}
}
