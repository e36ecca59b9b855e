/*
 * Holds a subscription's numeric id with its account number and account type name.
 */
namespace MelveDor.Client.v1.Model
{
    public class Subscription
    {
        public long Id { get; set; }
        public string AccountNumber { get; set; }
        public string AccountTypeName { get; set; }
    }
}
