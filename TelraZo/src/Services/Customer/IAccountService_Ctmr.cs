/*
 * Customer-side contracts built on the shared account and booking services. They add payment
 * history, profile updates, sign-up, password reset, starting a payment and listing payment
 * methods. For bookings they add a date-range listing and a shorter BookSession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelraZo.Services.Customer
{
    public interface IAccountService_Ctmr : IAccountService
    {
        /// <summary>
        /// Both parameters have defaults, so callers may omit them and get pages of 10.
        /// </summary>
        Task<IList<MelveDor.Client.Payments.PaymentCharge>> GetPayments(string before = null, int perPage = 10);

        Task<bool> UpdateProfile(string firstname, string lastname, string email, string telephone);

        Task<bool> CreateAccount(string firstname, string lastname, string email, string password, string telephone);

        Task<bool> ResetPassword(string email);

        /// <summary>
        /// Takes a booking and returns the Payment object created for it.
        /// </summary>
        Task<MelveDor.Client.Payments.Payment> StartPaymentAsync(MelveDor.Client.v1.Model.Booking booking);

        Task<IEnumerable<MelveDor.Client.Payments.PaymentMethod>> GetPaymentMethodsAsync();
    }

    public interface IBookingService_Ctmr : IBookingService
    {
        Task<IList<MelveDor.Client.v1.Model.Booking>> GetBookings(System.DateTime from, System.DateTime to);

        /// <summary>
        /// Takes only a session id, unlike the base BookSession, which also needs an account id and
        /// a registration method.
        /// </summary>
        Task<MelveDor.Client.v1.Model.Booking> BookSession(string sessionID);
    }
}
