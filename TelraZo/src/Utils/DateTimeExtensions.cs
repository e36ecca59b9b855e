using System;
namespace TelraZo.Utils
{
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Returns a DateTime representing the first day of the current DateTime
		/// The time protion will be midnight
		/// </summary>
		public static DateTime FirstOfMonth(this DateTime dateTime)
		{
			// Drops the time part: the 15th at 14:30 gives the 1st at 00:00.
			return new DateTime(dateTime.Year, dateTime.Month, 1);
		}

        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
        {
            // DayOfWeek runs Sunday=0 to Saturday=6; a negative difference wraps by 7, so Sunday
            // with a Monday start gives -1+7=6 days back.
            int diff = dt.DayOfWeek - startOfWeek;
            if (diff < 0)
            {
                diff += 7;
            }

            // Returns midnight of that day, discarding the time part.
            return dt.AddDays(-1 * diff).Date;
        }
	}
}
