/*
 * Computes week numbers with the current culture's calendar, where weeks start on Monday and week
 * 1 is the first week with at least four days in the new year. Also converts between a
 * weeks/days/hours/minutes split and a total minute count.
 */
using System;
using System.Globalization;

namespace TelraZo.Utils
{

    public static class DateTimeUtils
    {
        public static int GetCurrentWeekOfYear()
        {
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(
                DateTime.Now,
                CalendarWeekRule.FirstFourDayWeek,
                DayOfWeek.Monday
                );
        }

        public static int GetWeekOfYear(DateTime date)
        {
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(
                date,
                CalendarWeekRule.FirstFourDayWeek,
                DayOfWeek.Monday
                );
        }

        /// <summary>
        /// For example, 1 week, 2 days, 3 hours and 4 minutes gives 10080 + 2880 + 180 + 4 = 13144.
        /// </summary>
        public static int ToTotalMinutes(int weeks, int days, int hours, int minutes)
        {
            return (weeks * 7 * 24 * 60) + (days * 24 * 60) + (hours * 60) + minutes;
        }

        /// <summary>
        /// Inverse of ToTotalMinutes: 13144 gives [1, 2, 3, 4]. A negative total gives parts that
        /// are negative or zero, because integer division truncates toward zero.
        /// </summary>
        public static int[] ToValues(int totalMinutes)
        {
            int weeks = totalMinutes / (60 * 24 * 7);
            totalMinutes -= weeks * 60 * 24 * 7;
            int days = totalMinutes / (60 * 24);
            totalMinutes -= days * (60 * 24);

            int hours = totalMinutes / 60;
            totalMinutes -= hours * 60;

            int minutes = totalMinutes;

            return new[] { weeks, days, hours, minutes };
        }
    }
}
