namespace MelveDor.Client.v1.Model
{
    public class Verification
    {
        public bool RequiresVerification { get; set; }
        /// <summary>
        /// The provider's page where the missing details are given.
        /// </summary>
        public string RedirectUrl { get; set; }
    }
}
