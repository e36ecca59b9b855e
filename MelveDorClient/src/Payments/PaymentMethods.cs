/*
 * Lists and creates payment methods on one route. Both calls go straight to the _Base request
 * helpers with no Guard checks, so argument problems surface only in those helpers or from the
 * service.
 */
namespace MelveDor.Client.Payments
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using MelveDor.Client.v1;

    public class PaymentMethods : _Base
    {
        private const string ROUTE = "payments/v3/paymentmethod";

        public PaymentMethods(String baseUrl, String partnerKey)
            : base(baseUrl, partnerKey)
        {
        }

        public async Task<IEnumerable<PaymentMethod>> ListAsync(Guid customerId, String paymentToken)
        {
            // Both values go into the query dictionary unchecked, so a null paymentToken is passed
            // to GetAsync as it is.
            return await GetAsync<PaymentMethod>(ROUTE, null, new Dictionary<String, Object>()
            {
                {"customer_id", customerId},
                {"payment_token", paymentToken}
            });
        }

        public async Task<PaymentMethod> CreateAsync(CreatePaymentMethodOptions options)
        {
            return await PostAsync<PaymentMethod>(ROUTE, options);
        }
    }
}
