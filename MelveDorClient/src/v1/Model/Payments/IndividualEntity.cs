/*
 * Extends LegalEntity with one verification document string; its constructor adds nothing.
 */
namespace MelveDor.Client.v1.Model.Payments
{
    public class IndividualEntity
        : LegalEntity
    {
        public string VerificationDocument { get; set; }

        public IndividualEntity()
            : base()
        { }
    }
}
