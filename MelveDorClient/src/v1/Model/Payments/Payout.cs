/*
 * Holds a long id and an int total for one payout.
 */
namespace MelveDor.Client.v1.Model.Payments
{
    public class Payout
    {
        public long Id { get; set; }
        public int Total { get; set; }
    }
}
