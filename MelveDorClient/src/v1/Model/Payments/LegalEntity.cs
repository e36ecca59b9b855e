/*
 * LegalAddress holds city, first address line and postcode; LegalEntity pairs one with a person's
 * names and date of birth, and IndividualEntity and BusinessEntity build on it.
 */
using System;

namespace MelveDor.Client.v1.Model.Payments
{
    public class LegalAddress
    {
        public string City { get; set; }

        public string Address1 { get; set; }

        public string Postcode { get; set; }
    }

    public class LegalEntity
    {
        public LegalAddress Address { get; set; }
        /// <summary>
        /// DateTime is non-nullable, so an unset date of birth is DateTime.MinValue.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }

        public LegalEntity()
        {
            this.Address = new LegalAddress();
        }
    }
}
