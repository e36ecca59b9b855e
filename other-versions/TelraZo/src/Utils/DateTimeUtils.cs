/*
 * Gives week-of-year numbers under the current culture's calendar, with weeks starting on Monday
 * and the first week needing four days. Also converts between total minutes and week, day, hour
 * and minute parts.
 */
using System.Globalization;

namespace TelraZo.Utils
{
    public static class DateTimeUtils
    {
        /// <summary>
        /// Gets the current week
        /// </summary>
        /// <returns>The week of year.</returns>
        public static int GetCurrentWeekOfYear()
        {
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(System.DateTime.Now, CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);
        }

        /// <summary>
       /// Gets the week of the given date
       /// </summary>
       /// <returns>The week of year.</returns>
        public static int GetWeekOfYear(System.DateTime date)
        {
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);
        }

        public static int ToTotalMinutes(int weeks, int days, int hours, int minutes)
        {
            return (weeks * 7 * 24 * 60) + (days * 24 * 60) + (hours * 60) + minutes;
        }

        public static int[] ToValues(int totalMinutes)
        {
            // 10080, 1440 and 60 are the minutes in a week, a day and an hour. For example, 10000
            // minutes gives [0, 6, 22, 40], which ToTotalMinutes turns back into 10000.
            int weeks = totalMinutes / 10080;
            totalMinutes = totalMinutes - (10080 * weeks);
            int days = totalMinutes / 1440;
            totalMinutes = totalMinutes - (1440 * days);
            int hours = totalMinutes / 60;
            totalMinutes = totalMinutes - (60 * hours);
            int minutes = totalMinutes;

            return new int[] {
                weeks,
                days,
                hours,
                minutes
            };
        }
    }
}
