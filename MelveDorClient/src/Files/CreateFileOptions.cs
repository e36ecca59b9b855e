/*
 * Two nullable ids, account and company, both null unless a caller sets them.
 */
namespace MelveDor.Client.Files
{
    public class CreateFileOptions
    {
        public long? AccountId { get; set; }
        public long? CompanyId { get; set; }
    }
}
