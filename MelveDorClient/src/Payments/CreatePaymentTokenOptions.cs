/*
 * Carries one non-nullable account id, which is zero unless set.
 */
namespace MelveDor.Client.Payments
{
	public class CreatePaymentTokenOptions
	{
		public long AccountId { get; set; }
	}
}
