/*
 * PUT body for Payments.CompletePaymentAsync: a payment method id and a token.
 */
namespace MelveDor.Client.Payments
{
    public class CompletePaymentOptions
    {
        public string PaymentMethodId { get; set; }
        public string Token { get; set; }
    }
}
