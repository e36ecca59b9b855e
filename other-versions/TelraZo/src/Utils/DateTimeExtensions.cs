/*
 * Returns the first of a date's month and the midnight that starts its week.
 */
using System;

namespace TelraZo.Utils
{
    public static class DateTimeExtensions
    {
        public static DateTime FirstOfMonth(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, 1);
        }

        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            // Sunday with a Monday start gives -1, which is wrapped to 6 days back.
            int diff = dt.DayOfWeek - startOfWeek;
            if (diff < 0)
            {
                diff += 7;
            }

            return dt.AddDays(-1 * diff).Date;
        }
    }
}
