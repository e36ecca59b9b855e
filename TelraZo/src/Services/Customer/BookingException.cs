/*
 * Thrown by the customer account service when a payment is started for a booking whose status is
 * not ChargePending.
 */
using System;

namespace TelraZo.Services.Customer
{
    [Serializable]
    internal class BookingException : Exception
    {
        public BookingException() { }
        public BookingException(string message) : base(message) { }
        public BookingException(string message, Exception innerException) : base(message, innerException) { }
    }
}
