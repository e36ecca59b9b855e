/*
 * Holds the account details the v1 client reads and sends as JSON, keyed by a numeric Id.
 */
namespace MelveDor.Client.v1.Model
{
    public class Account
    {
        public long Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string MembershipNumber { get; set; }
        public string JobTitle { get; set; }
    }
}
