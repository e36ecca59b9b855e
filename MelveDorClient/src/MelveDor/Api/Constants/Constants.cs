using System;

namespace MelveDor.Api.Constants
{
    /// <summary>
    /// All is value 0 and so the default level.
    /// </summary>
    public enum FitnessLevels
    {
        All,
        Beginner,
        Intermediate,
        Advanced
    }

    public enum NotificationTypes
    {
        ClassMessage,
        ClassCancelled,
        ClassUpdated,

        /// <summary>
        /// Kept so later members keep their numbers; removing it would shift NewConnection and
        /// SpacesAvailable down by one.
        /// </summary>
        [Obsolete]
        MemberRequest,

        NewConnection,
        SpacesAvailable,

        System,

        Announcement = ClassMessage,
        Message = ClassMessage,
        SessionCancelled = ClassCancelled,
        SessionUpdated = ClassUpdated,
        NewConnectionMade = NewConnection,
        SessionSpacesAvailable = SpacesAvailable
    }

    /// <summary>
    /// Value 3 is skipped: PendingPayment is pinned to 4, and the states after it follow from 5.
    /// </summary>
    public enum BookingTypes
    {
        /// <summary>
        /// Club has reserved a slot for a user
        /// </summary>
        Reserve,

        /// <summary>
        /// An attendee is booked on a session
        /// </summary>
        Attendee,

        /// <summary>
        /// User has cancelled thier booking
        /// </summary>
        Cancelled,

        /// <summary>
        /// User has booked but not paid yet
        /// </summary>
        PendingPayment = 4,

        /// <summary>
        /// The session is full and the user waits for a space
        /// </summary>
        WaitingList,

        /// <summary>
        /// The attendee came to the session
        /// </summary>
        Attended,

        Booked = Attendee,
        Confirmed = Attendee,
        Attending = Attendee,
        confirmed = Attendee,
        Waiting = WaitingList,
        Queued = WaitingList,
        Standby = WaitingList,
        waitlisted = WaitingList,
        Pending = WaitingList,
        Ready = PendingPayment,
        ChargePending = PendingPayment,
        tentative = PendingPayment
    }

    public enum DevicePlatforms
    {
        iOS,
        Android
    }

    public enum DeviceRegistrationActions
    {
        Register,
        Unregister
    }

    public enum RecurringTypes
    {
        Weekly,
        NoRecurrance
    }

    /// <summary>
    /// Order fixes the numeric values, so new statuses belong at the end.
    /// </summary>
    public enum ConnectionStatuses
    {
        /// <summary>
        /// The member has requested the connection
        /// </summary>
        Pending,
        /// <summary>
        /// A member is complete
        /// </summary>
        Complete,
        /// <summary>
        /// The member request was refused by the club
        /// </summary>
        Refused,
        /// <summary>
        /// An error ocurred
        /// </summary>
        Error,
        /// <summary>
        /// Connection has been suspended by the app user, it can't be used until it's re-authenticated
        /// </summary>
        Suspended,
        /// <summary>
        /// The club manages the member's account
        /// </summary>
        Managed,

        Accepted = Complete,
        Connected = Complete,
        accepted = Complete,
        New = Pending,
        pending = Pending,
        Denied = Refused,
        Ignored = Refused,
        denied = Refused
    }

    public enum ConnectionTypes
    {
        Member,
        Manager,
        Instructor,
        /// <summary>
        /// A member of the public who books the company's classes
        /// </summary>
        Customer,

        member = Customer
    }

    public enum AccountTypes
    {
        WeeklyFree,
        WeeklyBasic,
        WeeklyPlus,
        WeeklyPro,
        Full
    }

    /// <summary>
    /// Powers of two, so values can be combined as bits, e.g. ClientApp | ManagerWeb = 9; without
    /// [Flags], ToString of a combination prints the number.
    /// </summary>
    public enum RegistrationTypes
    {
        ClientApp = 1,
        ClientWeb = 2,
        ManagerApp = 4,
        ManagerWeb = 8,
        /// <summary>
        /// The club created the account for the member
        /// </summary>
        Managed = 16,

        Customer = ClientApp,
        Staff = ManagerApp
    }

    public enum ReportFormats
    {
        Csv,
        Object
    }

    public enum PaymentFrequencies
    {
        Monthly,
        Yearly
    }

    public enum PayoutStatuses
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a named status and shows an unset value.
        /// </summary>
        Pending = 1,
        Processing,
        Paid,
        Failed,
        Ready,

        New = Pending
    }

    public static class StripeConstants
    {
        public static class Verification
        {
            /// <summary>
            /// Field paths used in Stripe verification; the number picks an additional owner.
            /// </summary>
            public const string LegalEntityDocument = "legal_entity.verification.document";

            public const string LegalEntityAdditionalOwners = "legal_entity.additional_owners";
            /// <summary>
            /// Owner documents exist only for indexes 0 to 3.
            /// </summary>
            public const string LegalEntityAdditionalOwners0Document = "legal_entity.additional_owners.0.verification.document";
            public const string LegalEntityAdditionalOwners1Document = "legal_entity.additional_owners.1.verification.document";
            public const string LegalEntityAdditionalOwners2Document = "legal_entity.additional_owners.2.verification.document";
            public const string LegalEntityAdditionalOwners3Document = "legal_entity.additional_owners.3.verification.document";
        }
    }
}
