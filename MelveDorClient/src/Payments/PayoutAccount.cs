/*
 * Describes one payout account by id, name, description, currency and default flag.
 */
using MelveDor.Client.v1.Model;
using System;


namespace MelveDor.Client.Payments
{
    /// <summary>
    /// BankAccount is the only member and equals 0, so an unset Type reads as BankAccount.
    /// </summary>
    public enum PayoutAccountTypes
    {
        BankAccount
    }

	public class PayoutAccount
	{
        public string Id { get; set; }
        public PayoutAccountTypes Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Currency { get; set; }
        public bool IsDefault { get; set; }
    }
}
