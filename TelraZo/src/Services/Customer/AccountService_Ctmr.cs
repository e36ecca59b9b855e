using MelveDor.Client;
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
using MelveDor.Client.v1.Model.Payments;
using TelraZo.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelveDor.Api.Constants;

namespace TelraZo.Services.Customer
{
    public class AccountService_Ctmr : AccountService, IAccountService_Ctmr
    {
        private readonly IUserService_Ctmr _userService;

        public AccountService_Ctmr(IUserService_Ctmr userService, IStorageService storage, IPushNotificationService pushNotificationService)
            : base(storage, pushNotificationService)
        {
            _userService = userService;
        }

        /// <summary>
        /// Fetches all of the invoices/payments made under the Account.
        /// </summary>
        /// <param name="perPage">Amount of entries to fetch per partial load.</param>
        /// <param name="before">Charge ID of the last fetched charge, if there have been previously fetched.</param>
        public async Task<IList<PaymentCharge>> GetPayments(string before = null, int perPage = 10)
        {
            return await Payments.ListChargesAsync(accountId: AccountID, before: before, perPage: perPage);
        }

        /// <summary>
        /// Fetches the latest account first so fields not set here are not overwritten with stale
        /// values.
        /// </summary>
        public async Task<bool> UpdateProfile(string firstname, string lastname, string email, string telephone)
        {
            // Get fresh account details from API.
            var account = await Accounts.GetAsync(AccountID);

            // Update details to required.
            account.Email = email;
            account.FirstName = firstname;
            account.LastName = lastname;
            account.Telephone = telephone;

            // Update with API.
            account = await Accounts.UpdateAsync(account);

            // Update saved version
            _userService.SaveUser(account);

            return true;
        }

        /// <summary>
        /// Only bookings in the charge pending status can be paid; any other status throws.
        /// </summary>
        public async Task<Payment> StartPaymentAsync(Booking booking)
        {
            // Check there's a booking charge.
            if (booking.Status != MelveDor.Api.Constants.BookingTypes.ChargePending)
                throw new BookingException($"Booking {booking.Id} is not in status '{BookingTypes.ChargePending}', payment not required.");

            // Create token and store for managing cards.
            var token = await this.Tokens.CreateAsync(new CreatePaymentTokenOptions()
            {
                AccountId = AccountID
            });
            // The token is kept in storage because GetPaymentsMethodsAsync reuses it later.
            this.CurrentPaymentToken = token.Token;

            // Create Payment with token from Token() call.
            var mkPayment = new CreatePaymentOptions()
            {
                PaymentType = CreatePaymentOptions.PaymentTypes.Booking,
                Booking = new BookingOptions()
                {
                    BookingId = booking.Id.ToString()
                },
                Amount = (long)booking.ChargeAmount,
                DestinationCompanyId = booking.Session.CompanyId,
                Token = this.CurrentPaymentToken,
                Currency = booking.Session.PriceCurrency.Code,
                Description = $"{booking.Session.Name} on {booking.Session.Start:ddd dd MMM} at {booking.Session.Start:HH:mm} [ref {booking.Id}]"
            };

            var pay = await Payments.CreateAsync(mkPayment);
            // The customer ID is saved for the later payment method lookup.
            this.CustomerId = pay.CustomerId;
            return pay;
        }

        public async Task<IEnumerable<PaymentMethod>> GetPaymentMethodsAsync()
        {
            // Depends on StartPaymentAsync having run first; otherwise the stored token and
            // customer ID may be empty or stale.
            return await PaymentMethods.ListAsync(CustomerId, CurrentPaymentToken);
        }
    }
}
