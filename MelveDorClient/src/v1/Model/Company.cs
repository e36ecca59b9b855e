using MelveDor.Client.Locations;
using MelveDor.Client.v1.Model.Payments;

namespace MelveDor.Client.v1.Model
{
    public class Company
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Telephone { get; set; }
        public string Email { get; set; }
        public string Web { get; set; }
        public string LogoUrl { get; set; }
        public Address Address { get; set; }
        public Location Location { get; set; }
        public BookingWindow BookingWindow { get; set; }
        public bool ConfirmMembers { get; set; }
        public string OpeningTime { get; set; }
        public string ClosingTime { get; set; }
        public Currency Currency { get; set; }
        public bool AcceptsPayments { get; set; }
        /// <summary>
        /// The fields the payment provider still needs; empty or null when none.
        /// </summary>
        public string[] VerificationRequired { get; set; }
        /// <summary>
        /// Only filled when asked for with include_properties=AdditionalOwners.
        /// </summary>
        public IndividualEntity[] AdditionalOwners { get; set; }
    }
}
