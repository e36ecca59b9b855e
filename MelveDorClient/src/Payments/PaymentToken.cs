/*
 * Pairs a token string with an int ExpiresIn, zero if unset.
 */
namespace MelveDor.Client.Payments
{
    public class PaymentToken
    {
        public string Token { get; set; }
        public int ExpiresIn { get; set; }
    }
}
