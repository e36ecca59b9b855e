/*
 * Individual is 0, so an unset OwnerType reads as Individual.
 */
namespace MelveDor.Client.v1.Model.Payments
{
    public enum OwnerTypes
    {
        Individual,
        Business
    }
}
