/*
 * Register throws this with a message naming the registration field that failed validation.
 */
using System;

namespace TelraZo.Services.Exceptions
{
    public class CreateAccountException : Exception
    {
        public CreateAccountException() : base() { }
        public CreateAccountException(string message) : base(message) { }
    }
}
