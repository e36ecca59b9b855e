/*
 * Exception type for booking failures, with the three standard Exception constructors passing
 * straight to the base class.
 */
using System;

namespace TelraZo.Services.Customer
{
    [Serializable()]
    class BookingException : Exception
    {
        public BookingException() : base() { }
        public BookingException(string message) : base(message) { }
        public BookingException(string message, Exception innerException) : base(message, innerException) { }
    }
}
