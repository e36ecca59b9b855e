/*
 * Creates Stripe tokens and files using the publishable key from app settings, passed as request
 * options on each call. Bank details become a bank account token whose id is returned, with the
 * sort code sent as the routing number. An identity document stream is uploaded as a file with
 * purpose identity_document. New Stripe service objects are made per call.
 */
using Stripe;
using System;
using System.IO;
using System.Threading.Tasks;

namespace TelraZo.Services
{
    public class StripeService
    {
        private RequestOptions _options;

        public StripeService()
        {
            _options = new RequestOptions()
            {
                ApiKey = SharedAppSettings.Current.STRIPE_KEY_PUBLISHABLE
            };
        }

        public async Task<string> TokeniseBankAccountAsync(string accountNumber, string sortcode, string currency, string country)
        {
            var tokService = new TokenService();
            var tokCreate = new TokenCreateOptions()
            {
                BankAccount = new TokenBankAccountOptions()
                {
                    AccountNumber = accountNumber,
                    RoutingNumber = sortcode,
                    Currency = currency,
                    Country = country
                }
            };

            var tok = await tokService.CreateAsync(tokCreate, this._options);
            return tok.Id;
        }

        public async Task<Stripe.File> TokeniseIdentityDocument(Stream stream, string filename)
        {
            var service = new FileService();
            return await service.CreateAsync(new FileCreateOptions
            {
                File = new MultipartFileContent { Data = stream },
                Purpose = "identity_document"
            }, _options);
        }
    }
}
