/*
 * Payment state that Payments.CreateAsync, GetAsync and CompletePaymentAsync return: status and
 * message, amounts, currency, metadata, and the customer and payment method ids.
 */
using System;
using System.Collections.Generic;

namespace MelveDor.Client.Payments
{
	public class Payment
	{
		public enum PaymentStatuses
		{
			/// <summary>
			/// in_progress is 0, so a Payment whose status is never set reads as in_progress.
			/// </summary>
			in_progress,
			succeeded,
			declined,
			requires_action
		}

		public Guid Id { get; set; }
		public PaymentStatuses Status { get; set; }
        public string StatusMessage { get; set; }
		public string PaymentUrl { get; set; } // if required
		public long Amount { get; set; }
		public string Currency { get; set; }
		public string Description { get; set; }
        public long? TransferAmount { get; set; }
		public Dictionary<string, string> Metadata { get; set; }
		public Guid CustomerId { get; set; }
		public string PaymentMethodId { get; set; }
	}
}
