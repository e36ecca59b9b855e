/*
 * Turns dates, durations, prices and session details into display text for the UI. Time and date
 * patterns come from the current culture. FormatSent picks a relative wording from the elapsed
 * time and reuses GetTimeString and GetDateString for older messages.
 */
using System;
using System.Globalization;
using System.Linq;
using MelveDor.Client.v1.Model;
using System.Text;

namespace TelraZo.UI
{
    public static class Strings
    {
        #region Date/Time
        public static string GetTimeString(DateTimeOffset datetime)
        {
            return datetime.ToLocalTime().ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
        }

        public static string GetDateString(DateTimeOffset datetime, bool includeDay = false)
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();

            if (includeDay)
            {
                // The date is not converted to local time here, so callers pass the offset they
                // want shown; FormatSent passes a converted value.
                output.Append(datetime.ToString("dddd") + ", ");
            }

            output.Append(datetime.ToString(CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern));

            return output.ToString();

        }

        public static string GetDurationString(int duration, string hourUnit = "h", string minuteUnit = "m")
        {
            // Examples: 125 gives "2h 5m", 60 gives "1h" and 45 gives "45m".
            var d = TimeSpan.FromMinutes(duration);

            if (duration >= 60)
            {
                var mins = duration % 60;
                if (mins > 0)
                {
                    return $"{(int)d.TotalHours}{hourUnit} {mins}{minuteUnit}";    
                }

                return $"{(int)d.TotalHours}{hourUnit}";
            }

            return $"{duration}{minuteUnit}";
        }

        public static string GetPriceString(int price, Currency currency)
        {
            if (currency == null)
                return "";

            if (currency.ZeroDecimal)
                return $"{currency.Symbol}{price}";
            
            // Unless ZeroDecimal is set, price is in minor units: 1999 shows the symbol and then
            // 19.99, grouped according to the current culture.
            return $"{currency.Symbol}{((decimal)price/100M):N2}";
        }

        public static string FormatSent(DateTimeOffset sent)
        {
            // get the total elapsed time
            var totalElapsedTime = DateTimeOffset.Now - sent;
            // Days and times are those of the device's local time zone.
            sent = sent.ToLocalTime();

            // Checks run from newest to oldest. A message sent 3 hours ago today gives "3 hours
            // ago", one sent yesterday gives a 24-hour H:mm time, and anything under 7 days old
            // names the weekday.
            if (totalElapsedTime.TotalMinutes < 5)
                return "Just now";

            if (totalElapsedTime.TotalHours < 1)
                return $"{totalElapsedTime.Minutes} minutes ago";
            
            if (sent.Date == DateTimeOffset.Now.Date)
                return $"{totalElapsedTime.Hours} hours ago";
            
            if (sent.Date == DateTimeOffset.Now.Date.AddDays(-1))
                return $"Yesterday at {sent:H:mm}";
            
            if (totalElapsedTime.TotalDays < 7)
                return $"{sent:dddd} at {GetTimeString(sent)}";
           
            // Messages seven days old or more show the weekday and the month-day, without the
            // year.
            return $"{sent:dddd} on {GetDateString(sent)}";
        }

        /// <summary>
        /// Returns a countdown time, e.g 2m 33s
        /// </summary>
        public static string GetCountDown(DateTimeOffset datetime)
        {
            var elapsedTime = datetime - DateTimeOffset.UtcNow;
            // A time 153 seconds ahead gives "2m 33s"; a time already passed gives negative parts.
            return $"{(int)elapsedTime.TotalMinutes}m {elapsedTime.Seconds}s"; 
        }
        #endregion

        #region Assembler
        public static string GetLocationAndInstructor(Session session)
        {
            var loc = new string[] { session.LocationName, session.InstructorName };
            // Blank names are skipped, and if both are blank the result is empty.
            return string.Join(" | ", loc.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        public static string GetYesNoString(bool value)
        {
            return value ? "Yes" : "No";
        }

        #endregion
    }
}
