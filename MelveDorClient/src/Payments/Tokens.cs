/*
 * Creates payment tokens and looks up one-time tokens on a single route. Options are passed to the
 * _Base helpers without any Guard checks.
 */
namespace MelveDor.Client.Payments
{
    using System;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using Flurl;
    using Flurl.Http;
    using MelveDor.Client.v1;

    public class Tokens : _Base
    {
        private const string ROUTE = "payments/v3/token";

        public Tokens(String baseUrl, String partnerKey)
            : base(baseUrl, partnerKey)
        {
        }

        public async Task<PaymentToken> CreateAsync(CreatePaymentTokenOptions options)
        {
            return await PostAsync<PaymentToken>(Tokens.ROUTE, options);
        }

        public async Task<OneTimeToken> GetOneTimeTokenAsync(GetOneTimeTokenOptions options)
        {
            // The one-time token is sent as a query value on the base route, with no path
            // segments. options is read directly, so a null argument throws here.
            return await GetOneAsync<OneTimeToken>(ROUTE, null, new Dictionary<String, Object>()
            {
                {"one_time_token", options.OneTimeToken}
            });
        }
    }
}
