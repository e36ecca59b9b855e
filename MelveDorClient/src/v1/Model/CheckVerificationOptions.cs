/*
 * Carries the verification options as strings, with the URLs for success and for failure.
 */
namespace MelveDor.Client.v1.Model
{
    public class CheckVerificationOptions
    {
        public string Collect { get; set; }
        public string Type { get; set; }
        public string SuccessUrl { get; set; }
        public string FailureUrl { get; set; }
    }
}
