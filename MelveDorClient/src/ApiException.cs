using System;
namespace MelveDor.Client
{

    /// <summary>
    /// Thrown when there is an error reported with in API or on the communication pipeline
    /// between this application and Melvedor API
    /// </summary>
    [Serializable]
    public class ApiException : Exception
    {

        /// <summary>
        /// Initialises a new instance of ApiException 
        /// </summary>
        /// <param name="message"></param>
        public ApiException(string message) : base(message) { }

        /// <summary>
        /// An instance that describes the error
        /// </summary>
        public ApiError Error { get; set; }

        /// <summary>
        /// Returns the URI for the endpoint that was called
        /// </summary>
        public string ApiUri { get; set; }
    }
}
