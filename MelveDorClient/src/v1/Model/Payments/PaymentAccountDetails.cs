/*
 * Groups an owner type, a payout account and both an individual and a business entity. The
 * constructor creates all three objects whatever OwnerType says, so none starts null;
 * PayoutAccount here is the one in this namespace.
 */
using Newtonsoft.Json;

namespace MelveDor.Client.v1.Model.Payments
{
    public class PaymentAccountDetails
    {
        public OwnerTypes OwnerType { get; set; }
        public PayoutAccount PayoutAccount { get; set; }
        public IndividualEntity Individual { get; set; }
        public BusinessEntity Business { get; set; }

        public PaymentAccountDetails()
        {
            this.PayoutAccount = new PayoutAccount();
            this.Individual = new IndividualEntity();
            this.Business = new BusinessEntity();
        }
    }
}
