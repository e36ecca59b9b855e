/*
 * Wraps the partner payments API and one Stripe call in a single client. Partner calls go through
 * the inherited _Base helpers, built from the base url and partner key given to the constructor;
 * create, fetch and complete use the payments/v3/payment route, while charge listing uses
 * v1/payments. Bank account tokenising calls Stripe directly with the request options held in
 * _options. SetStripeOptions must therefore run before TokeniseBankAccountAsync for its key to
 * apply.
 */
using System;
using System.Collections.Generic;
using Flurl;
using Flurl.Http;
using System.Threading.Tasks;
using MelveDor.Client.v1;
using Stripe;

namespace MelveDor.Client.Payments
{
    public class Payments
        : _Base
    {
        private const string ROUTE = "payments/v3/payment";

        /// <summary>
        /// Stripe request options, read only by TokeniseBankAccountAsync; the partner API calls
        /// never use them.
        /// </summary>
        private RequestOptions _options;

        public Payments(string baseUrl, string partnerKey)
            : base(baseUrl, partnerKey)
        {
            _options = new RequestOptions();
        }

        /// <summary>
        /// A null key leaves any earlier key in place, so this cannot clear one. With no key ever
        /// set, Stripe.net falls back to its global StripeConfiguration key.
        /// </summary>
        public void SetStripeOptions(string apiKey = null)
        {
            if (apiKey != null) _options.ApiKey = apiKey;
        }

        public async Task<Payment> CreateAsync(
            CreatePaymentOptions options)
        {
            // The whole options object, PaymentType included, goes as the POST body.
            return await base.PostAsync<Payment>(
                ROUTE, options);
        }

        public async Task<Payment> GetAsync(
            Guid paymentId,
            string token)
        {
            // The {payment_id} segment is filled from the dictionary entry with the same name; the
            // token goes in the query.
            return await base.GetOneAsync<Payment>(
                ROUTE.AppendPathSegment("{payment_id}"),
                new Dictionary<string, string>()
                {
                    { "payment_id", paymentId.ToString() }
                },
                new Dictionary<string, object>()
                {
                    { "token", token }
                });
        }

        public async Task<Payment> CompletePaymentAsync(
            Guid paymentId,
            CompletePaymentOptions options)
        {
            // Puts the options to payments/v3/payment/{paymentId}, with the Guid appended as its
            // text form.
            return await base.PutAsync<Payment>(
                ROUTE.AppendPathSegment(paymentId),
                options);
        }
        // /v1/payments?company_id=X

        public async Task<IList<PaymentCharge>> ListChargesAsync(
            long? accountId = null,
            long? companyId = null,
            string before = null,
            int perPage = 10
            )
        {
            // per_page is always sent, 10 by default; account_id, company_id and before each go
            // through AddOptional, so whether they reach the query is up to that helper.
            var p = new Dictionary<string, object>()
            {
                { "per_page", perPage }
            };
            base.AddOptional(p, "account_id", accountId);
            base.AddOptional(p, "company_id", companyId);
            base.AddOptional(p, "before", before);

            // Uses the v1/payments route rather than ROUTE and returns a list of PaymentCharge.
            return await base.GetAsync<PaymentCharge>(
                "v1/payments",
                parameters: p);
        }

        public async Task<string> TokeniseBankAccountAsync(
            string accountNumber,
            string routingNumber,
            string currency,
            string country)
        {
            // A new TokenService on each call; the key set by SetStripeOptions arrives only
            // through _options.
            var srv = new TokenService();
            var token = await srv.CreateAsync(new TokenCreateOptions
            {
                BankAccount = new TokenBankAccountOptions
                {
                    AccountNumber = accountNumber,
                    RoutingNumber = routingNumber,
                    Currency = currency,
                    Country = country
                }
            },
                this._options);

            // Only the Stripe token id is returned; the rest of the token object is dropped.
            return token.Id;
        }
    }
}
