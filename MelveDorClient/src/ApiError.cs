using System.Collections.Generic;
using System.Net;

namespace MelveDor.Client
{

    /// <summary>
    /// Encapsulates all errors within a requestt
    /// </summary>
    public class ApiError
    {
        /// <summary>
        /// Initialises a new instance APIResponseErrors
        /// </summary>
        public ApiError()
        {
            // Starts with an empty list, so callers can enumerate Errors without a null check
            // unless it is later set to null.
            Errors = new List<FieldError>();
        }

        /// <summary>
        /// The status of the response returned from the gateway
        /// </summary>
        public HttpStatusCode HttpStatus { get; set; }

        /// <summary>
        /// Custom error code, mainly used for handling client side errors like network failures,
        /// timeout and unauthorized access
        /// </summary>
        public long ErrorNumber { get; set; }

        /// <summary>
        /// A mesage that describe the overall response from the API
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// A collection of errors associated to the request. This is normally related to field validation
        /// </summary>
        public IList<FieldError> Errors { get; set; }

    }
}
