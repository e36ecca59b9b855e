namespace MelveDor.Api.Constants
{
    /// <summary>
    /// Groups the numeric error codes by area. Compare a code against the class for the area that
    /// raised it, because a number is only distinct within its own nested class.
    /// </summary>
    public class ErrorCodes
    {
        public ErrorCodes()
        {
        }

        /// <summary>
        /// General codes mix HTTP status numbers (401, 404) with 1000-series codes, so an
        /// ErrorNumber of 401 or 404 overlaps an HTTP status value.
        /// </summary>
        public class General
        {
            /// <summary>
            /// Validation error while processing request. 
            /// Review the error for details.
            /// </summary>
            public const int APIERROR_VALIDATION = 1000;


            /// <summary>
            /// Failed to upload file.
            /// </summary>
            public const int APIERROR_FILE_UPLOAD_FAILED = 1001;

            /// <summary>
            /// Unknown error occoured. See logs for details
            /// </summary>
            public const int APIERROR_UNKNOWN = 1002;

            /// <summary>
            /// Unable to get a response from the API in time
            /// </summary>
            public const int APIERROR_TIMEOUT = 1003;

            /// <summary>
            /// Not allowed to access resource
            /// </summary>
            public const int UNAUTHORIZED = 401;

            /// <summary>
            /// Resource was not found
            /// </summary>
            public const int NOTFOUND = 404;
        }

        /// <summary>
        /// Account codes sit in the 2000 range.
        /// </summary>
        public class Account
        {
            /// <summary>
            /// The email is already registered
            /// </summary>
            public const int EMAIL_IN_USE = 2001;

            /// <summary>
            /// Account device registration failed
            /// </summary>
            public const int DEVICE_REGISTRATION_FAILED = 2002;
        }

        /// <summary>
        /// LOOKUP_FAILED and Company.APIERROR_COMPANY_NOT_FOUND both equal 4001, so 4001 alone does
        /// not tell a location error from a company error.
        /// </summary>
        public class Location
        {
            /// <summary>
            /// Failed to get location given the data provided
            /// </summary>
            public const int LOOKUP_FAILED = 4001;
        }

        /// <summary>
        /// Company codes share the 4000 range with Location, and 4001 appears in both classes.
        /// </summary>
        public class Company
        {
            /// <summary>
            /// Company not found. 
            /// </summary>
            public const int APIERROR_COMPANY_NOT_FOUND = 4001;

            /// <summary>
            /// Company name already exists
            /// </summary>
            public const int APIERROR_COMPANY_NAME_EXISTS = 4002;
        }

        /// <summary>
        /// Session codes sit in the 5000 range.
        /// </summary>
        public class Session
        {
            /// <summary>
            /// Session cannot be created, conflicts with another session
            /// </summary>
            public const int SCHEDULE_CONFLICT = 5001;

            /// <summary>
            /// Unable to sync session to device due to subscription limit reached
            /// </summary>
            public const int SUBSCRIPTION_LIMIT_REACHED = 5002;
        }

        /// <summary>
        /// Booking codes run from 6001 to 6008 and describe why a booking or cancellation was
        /// refused.
        /// </summary>
        public class Booking
        {

            /// <summary>
            /// User is not an active member of the organisation.
            /// </summary>
            public const int APIERROR_NOT_A_MEMBER = 6001;

            /// <summary>
            /// User is not authorized to book online.
            /// </summary>
            public const int APIERROR_MEMBERSHIP_SUSPENDED = 6002;

            /// <summary>
            /// Session is cancelled. 
            /// </summary>
            public const int APIERROR_SESSION_CANCELLED = 6003;

            /// <summary>
            /// Booking closed, 
            /// </summary>
            public const int APIERROR_BOOKING_CLOSED = 6004;

            /// <summary>
            /// Booking clash in progress, try again.
            /// </summary>
            public const int APIERROR_BOOKING_CLASH = 6005;
            /// <summary>
            /// Cancellation closed. 
            /// </summary>
            public const int APIERROR_CANCELLATION_CLOSED = 6006;

            /// <summary>
            /// The members join has not been approved
            /// </summary>
            public const int APIERROR_MEMBERSHIP_PENDING = 6007;

            /// <summary>
            /// Company is inactive and cannot process business 
            /// </summary>
            public const int APIERROR_COMPANY_INACTIVE = 6008;
        }

        /// <summary>
        /// Payout codes sit in the 7000 range.
        /// </summary>
        public class Payouts
        {
            /// <summary>
            /// The requested amount is not available for you for transfer
            /// </summary>
            public const int BALANCE_NOT_AVAILABLE = 7001;
        }

        /// <summary>
        /// Payment codes sit in the 8000 range.
        /// </summary>
        public class Payments
        {
            /// <summary>
            /// The payment transaction was declined by the payment gateway
            /// </summary>
            public const int PAYMENT_DECLINED = 8001;

        }

    }
}
