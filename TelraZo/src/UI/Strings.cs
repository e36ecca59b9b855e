/*
 * Formats times, dates, durations, prices, relative send times, countdowns and session labels for
 * display, mostly with the current culture's patterns. FormatSent reuses GetTimeString and
 * GetDateString for older messages.
 */
using System;
using System.Globalization;
using System.Linq;
using MelveDor.Client.v1.Model;

namespace TelraZo.UI
{
    public static class Strings
    {
        /// <summary>
        /// Group name of the app's Forms effects; an effect's id is this, a dot and its name.
        /// </summary>
        public const string ShadowEffectNamespace = "Dortebex";

        public static string GetTimeString(DateTimeOffset datetime)
        {
            // Converts to device local time before applying the culture's short time pattern.
            return datetime.ToLocalTime().ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
        }

        /// <summary>
        /// Formats the value in its own offset, with no conversion to local time; includeDay puts
        /// the weekday name in front, for example 'Monday, ' before the month-day text.
        /// </summary>
        public static string GetDateString(DateTimeOffset datetime, bool includeDay = false)
        {
            var start = "";
            if (includeDay)
            {
                start = start + datetime.ToString("dddd") + ", ";
            }
            
            return start + datetime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern);
        }

        /// <summary>
        /// The duration is in minutes: 45 gives '45m', 120 gives '2h', and 90 gives '1h 30m'
        /// because 90 % 60 is 30. Values below 60, negatives included, stay in minutes.
        /// </summary>
        public static string GetDurationString(int duration, string hourUnit="h", string minuteUnit="m")
        {
            var ts = TimeSpan.FromMinutes(duration);
            if (duration >= 60)
            {
                var mins = duration % 60;
                if (mins > 0)
                {
                    return string.Format("{0}{1} {2}{3}", (int)ts.TotalHours, hourUnit, mins, minuteUnit);
                }

                return string.Format("{0}{1}", (int)ts.TotalHours, hourUnit);
            }

            return string.Format("{0}{1}", duration, minuteUnit);
        }

        /// <summary>
        /// Without ZeroDecimal the price is in hundredths, so 1250 shows as the symbol plus 12.50
        /// with culture grouping; with ZeroDecimal 1250 shows as it is. A null currency gives an
        /// empty string.
        /// </summary>
        public static string GetPriceString(int price, Currency currency)
        {
            if (currency != null)
            {
                if (currency.ZeroDecimal)
                {
                    return string.Format("{0}{1}", currency.Symbol, price);
                }

                return string.Format("{0}{1:N2}", currency.Symbol, (decimal)price / 100);
            }

            return "";
        }

        public static string FormatSent(DateTimeOffset sent)
        {
            var elapsed = DateTimeOffset.Now - sent;
            // Days and times are those of the device's local time zone.
            sent = sent.ToLocalTime();

            // A future send time gives a negative elapsed time and so also shows 'Just now'.
            if (elapsed.TotalMinutes < 5)
            {
                return "Just now";
            }
            if (elapsed.TotalHours < 1) //less than 60 minutes
            {
                // Reached only for 5 to 59 minutes.
                return $"{elapsed.Minutes} minutes ago";
            }

            // Same local calendar date, so an earlier date means more than an hour but not
            // today.
            if (sent.Date == DateTimeOffset.Now.Date)
            {
                // Hours is the whole-hour part, so 3 h 40 min ago shows '3 hours ago'.
                return $"{elapsed.Hours} hours ago";
            }

            if (sent.Date == DateTimeOffset.Now.Date.AddDays(-1))
            {
                return $"Yesterday at {sent:H:mm}";
            }

            // Reached for dates two or more days back with under seven days elapsed; these are
            // shown by weekday name.
            if (elapsed.TotalDays < 7)
            {
                return $"{sent:dddd} at {GetTimeString(sent)}";
            }

            // Older messages show the weekday plus the culture's month-day text.
            return $"{sent:dddd} on {GetDateString(sent)}";
        }

		/// <summary>
		/// Time left until datetime: 125 seconds gives '2m 5s'; once that moment has passed, both
		/// parts turn negative, for example '-2m -5s'.
		/// </summary>
		public static string GetCountDown(DateTimeOffset datetime)
		{
			TimeSpan timeout = datetime - DateTimeOffset.UtcNow;
    		return $"{(int)timeout.TotalMinutes}m {timeout.Seconds}s";
		}

        /// <summary>
        /// Joins the non-blank location and instructor with ' | '; when both are blank the result
        /// is empty.
        /// </summary>
        public static string GetLocationAndInstructor(Session session)
        {
            var entries = new[] {session.LocationName, session.InstructorName};
            return string.Join(" | ", entries.Where(x=>!string.IsNullOrWhiteSpace(x)));
        }

        public static string GetYesNoString(bool value)
        {
            if (value)
            {
                return "Yes";
            }

            return "No";
        }
    }
}
