/*
 * Extends the shared account contract with customer actions: profile updates, sign-up, password
 * reset, payment history and payment methods. Paying is split in two calls: StartPaymentAsync
 * builds a Payment from a Booking, and CompletePaymentAsync takes a Payment, such as that one,
 * together with the chosen PaymentMethod.
 */
using MelveDor.Client.Payments;
using MelveDor.Client.v1.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelraZo.Services.Customer
{
    public interface IAccountService_Ctmr : IAccountService
    {
        Task<IList<PaymentCharge>> ListPaymentsAsync(string before = null, int perPage = 10);
        Task<bool> UpdateProfile(string firstname, string lastname, string email, string telephone);
        Task<bool> CreateAccount(string firstname, string lastname, string email, string password, string telephone);
        Task<bool> ResetPassword(string email);
		Task<IEnumerable<PaymentMethod>> GetPaymentMethodsAsync();
        Task<Payment> StartPaymentAsync(Booking booking);
        Task<Payment> CompletePaymentAsync(Payment payment, PaymentMethod paymentMethod);
    }
}
