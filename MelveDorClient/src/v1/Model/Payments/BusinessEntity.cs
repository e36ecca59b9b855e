/*
 * Extends LegalEntity with a tax id, a legal name, an individual address and a list of additional
 * owners.
 */
using System.Collections.Generic;

namespace MelveDor.Client.v1.Model.Payments
{
    public class BusinessEntity
        : LegalEntity
    {
        public string BusinessTaxId { get; set; }
        public string LegalBusinessName { get; set; }
        public LegalAddress IndividualAddress { get; set; }
        public IList<IndividualEntity> AddiitonalOwners { get; set; }

        /// <summary>
        /// base() creates Address, then IndividualAddress and an empty owner list are added, so no
        /// nested member starts null.
        /// </summary>
        public BusinessEntity()
            : base()
        {
            IndividualAddress = new LegalAddress();
            AddiitonalOwners = new List<IndividualEntity>();
        }
    }
}
