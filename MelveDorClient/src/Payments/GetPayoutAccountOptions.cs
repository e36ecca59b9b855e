/*
 * Adds a non-nullable company id to the paging options it inherits.
 */
namespace MelveDor.Client.Payments
{
    public class GetPayoutAccountOptions
        : PagedOptions
    {
        public long CompanyId { get; set; }
    }
}
