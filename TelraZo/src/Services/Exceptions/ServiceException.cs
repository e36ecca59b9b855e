/*
 * Exception holding a numeric code and a message, exposed as StatusCode and StatusMessage. The
 * ApiException overload copies both from the exception's Error, so callers can read the API's
 * error number without digging into ApiException.
 */
using MelveDor.Client;
using System;

namespace TelraZo.Services.Exceptions
{
    public class ServiceException : Exception
    {
        private long _code;
        private string _message;

        public ServiceException(long code, string message)
        {
            _code = code;
            _message = message;
        }

        public ServiceException(Exception innerException, long code, string message) : base(message, innerException)
        {
            _code = code;
            _message = message;
        }

        public ServiceException(ApiException ex) : this(ex.Error.ErrorNumber, ex.Error.Message) { }

        public long StatusCode => _code;
        public string StatusMessage => _message;
    }
}
