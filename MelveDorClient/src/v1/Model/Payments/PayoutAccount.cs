/*
 * Currency, country and token strings; PaymentAccountDetails creates one in its constructor.
 */
namespace MelveDor.Client.v1.Model.Payments
{
    public class PayoutAccount
    {
        public string Currency { get; set; }

        public string Country { get; set; }

        public string Token { get; set; }
    }
}
