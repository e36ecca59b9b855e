using System.Collections.Generic;

namespace MelveDor.Client
{
    /// <summary>
    /// One page of results, together with the paging values that describe it.
    /// </summary>
    public class ListResults<T>
    {
        public ListResults()
        {
            // A value of -1 marks Page, PerPage and TotalResults as not set, because a real page
            // number or count is never negative.
            Page = -1;
            PerPage = -1;
            TotalResults = -1;
        }

        /// <summary>
        /// A list of items off type <typeparamref name="T"/> whose count equals
        /// __the number of results per page ie <see cref="PerPage" /> /__
        /// </summary>
        public IList<T> Results { get; set; }

        /// <summary>
        /// The current page of results returned 
        /// </summary>
        public int Page { get; set; }


        /// <summary>
        /// The number of results to return per page. 
        /// </summary>
        public int PerPage { get; set; }

        /// <summary>
        /// Number of results matching the search criteria
        /// </summary>
        public int TotalResults { get; set; }
    }
}
