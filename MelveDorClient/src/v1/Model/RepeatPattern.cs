using MelveDor.Api.Constants;

namespace MelveDor.Client.v1.Model
{
    public class RepeatPattern
    {
        public RecurringTypes Recurrs { get; set; }
        /// <summary>
        /// Repeats every SeparationCount periods.
        /// </summary>
        public int SeparationCount { get; set; }
        /// <summary>
        /// Null for a series without an end.
        /// </summary>
        public int? MaxOccurrences { get; set; }
    }
}
