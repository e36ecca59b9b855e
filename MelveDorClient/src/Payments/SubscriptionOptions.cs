/*
 * Carries a plan id string; CreatePaymentOptions.Subscription holds one of these.
 */
namespace MelveDor.Client.Payments
{
	public class SubscriptionOptions
	{
		public string PlanId { get; set; }
	}
}
