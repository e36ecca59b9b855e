using MelveDor.Client.v1.Model;
using System;

namespace MelveDor.Client.Payments
{
    public class PaymentCharge
    {
        public string Id { get; set; }
        /// <summary>
        /// An int amount, while Payment.Amount is a long.
        /// </summary>
        public int Amount { get; set; }
        public DateTimeOffset ChargedOn { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A Currency type from MelveDor.Client.v1.Model, not a string as on Payment.
        /// </summary>
        public Currency Currency { get; set; }
        public bool Refunded { get; set; }
        public string Payee { get; set; }
    }
}
