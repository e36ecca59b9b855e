/*
 * Pairs an array of additional owners with one legal entity document string.
 */
namespace MelveDor.Client.v1.Model.Payments
{
    public class VerificationDetails
    {
        public IndividualEntity[] AdditionalOwners { get; set; }
        public string LegalEntityDocument { get; set; }
    }
}
