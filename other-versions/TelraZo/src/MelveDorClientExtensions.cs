using MelveDor.Client.v1.Model;
using System;

namespace TelraZo
{
    public static class MelveDorClientExtensions
    {
        /// <summary>
        /// Determine if the session booking time window is open
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="now">Now() time in UTC</param>
        /// <param name="opensAt">Datetime when the session will be open</param>
        public static bool IsBookingWindowOpen(this Session session, DateTimeOffset now, out DateTime opensAt)
        {
            // Start is shifted to local time before the offset is applied, so opensAt comes back
            // as a local wall-clock DateTime.
            var openTime = session.Start;
            openTime = openTime.ToLocalTime();
            // A start of 18:00 with BookingWindowOpens of 120 gives an opensAt of 16:00 local.
            opensAt = openTime.AddMinutes(-session.BookingWindowOpens).DateTime;
            // When the booking window is inactive, booking is always treated as open whatever the
            // time.
            return (!session.BookingWindowActive || now >= opensAt);
        }

        /// <summary>
        /// Determine if the session booking time window is open
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="now">Now() time in UTC</param>
        public static bool IsBookingWindowOpen(this Session session, DateTimeOffset now)
        {
            DateTime time;
            return session.IsBookingWindowOpen(now, out time);
        }

        /// <summary>
        /// Determine if the session booking time window is closed
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="now">Now() time in UTC</param>
        public static bool IsBookingWindowClosed(this Session session, DateTimeOffset now)
        {
            // A start of 18:00 with BookingWindowCloses of 30 closes booking at 17:30.
            var closedTime = session.Start.ToLocalTime() - TimeSpan.FromMinutes(session.BookingWindowCloses);
            // Unlike IsBookingWindowOpen, an inactive window is never reported as closed.
            return now >= closedTime && session.BookingWindowActive;
        }

        /// <summary>
        /// Determine if the session has spaces available
        /// </summary>
        /// <param name="session">Session</param>
        public static bool AreSpacesAvailable(this Session session)
        {
            // Zero or negative remaining capacity both count as full.
            return (session.TotalSpacesAvailable - session.AttendeeCount) > 0;
        }
    }
}
