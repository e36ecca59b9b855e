/*
 * Describes one occurrence of a class as the v1 API sends it: timing, place, instructor, capacity
 * counts, price and repeat pattern. Price is an int in minor units of PriceCurrency while
 * CostForGymToRunSession is a decimal, and Start keeps its UTC offset. TryParseSessionId splits an
 * Id back into its class id and occurrence index.
 */
using System;
using MelveDor.Api.Constants;

namespace MelveDor.Client.v1.Model
{
    public class Session
    {
        /// <summary>
        /// "{classId}-{index}": the class (series) and the occurrence in it; null until created.
        /// </summary>
        public string Id { get; set; }
        public long CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Colour { get; set; }
        public DateTimeOffset Start { get; set; }
        /// <summary>
        /// Minutes.
        /// </summary>
        public int Duration { get; set; }
        public long? LocationId { get; set; }
        public string LocationName { get; set; }
        /// <summary>
        /// "offline" for a place, else the online provider's type (e.g. "zoom").
        /// </summary>
        public string LocationType { get; set; }
        public long? InstructorId { get; set; }
        public string InstructorName { get; set; }
        public int TotalSpacesAvailable { get; set; }
        public int AttendeeCount { get; set; }
        public int ReserveCount { get; set; }
        /// <summary>
        /// Minor units of PriceCurrency.
        /// </summary>
        public int Price { get; set; }
        public Currency PriceCurrency { get; set; }
        public bool OnlinePayment { get; set; }
        public bool InductionRequired { get; set; }
        public FitnessLevels FitnessLevel { get; set; }
        public decimal CostForGymToRunSession { get; set; }
        public RepeatPattern Reccurancy { get; set; }
        public bool IsCancelled { get; set; }
        public string CancellationReason { get; set; }

        /// <summary>
        /// Accepts exactly two dash-separated integers: "12-3" gives 12, 3 and true, while
        /// "12-3-4", "-1-2" or null give false. On false the outputs need not both be 0, since
        /// "12-x" leaves classId at 12.
        /// </summary>
        public static bool TryParseSessionId(string sessionId, out long classId, out int classIndex)
        {
            // Both outputs are set first because the && chain may return before either TryParse
            // runs.
            classId = 0;
            classIndex = 0;
            var parts = sessionId?.Split('-');
            return parts != null && parts.Length == 2
                && long.TryParse(parts[0], out classId) && int.TryParse(parts[1], out classIndex);
        }
    }
}
