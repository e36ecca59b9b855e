using System;

namespace QuareDor.Widget.Manager.Adapters.Calendar
{
    /// <summary>
    /// The day a calendar view picked or moved to.
    /// </summary>
    public class DateEventArgs : EventArgs
    {
        public DateEventArgs(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; private set; }
    }
}
