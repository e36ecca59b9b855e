/*
 * Describes one notification a company sent, with when it was sent; the session fields name the
 * session it concerns, and SessionStart is nullable so a notification can have no session time.
 */
using System;
using MelveDor.Api.Constants;

namespace MelveDor.Client.v1.Model
{
    public class Notification
    {
        public Guid Id { get; set; }
        public NotificationTypes Type { get; set; }
        public string Message { get; set; }
        public DateTimeOffset SentOn { get; set; }
        public Company Company { get; set; }
        public string SessionId { get; set; }
        public string SessionName { get; set; }
        public DateTimeOffset? SessionStart { get; set; }
    }
}
