namespace MelveDor.Client
{
    /// <summary>
    /// Provides properties for handling basic paging 
    /// </summary>
    public class PagedOptions
    {
        /// <summary>
        /// The current page to return. Default value is 1
        /// </summary>
        public int Page { get; set; } = 1;

        /// <summary>
        /// The number of results to return per page. Default value is 10
        /// </summary>
        public int PerPage { get; set; } = 10;

    }

}
