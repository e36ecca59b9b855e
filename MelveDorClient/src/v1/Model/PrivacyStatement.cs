namespace MelveDor.Client.v1.Model
{
    public class PrivacyStatement
    {
        public string Tag { get; set; }
        /// <summary>
        /// The statement's text.
        /// </summary>
        public string Statement { get; set; }
        /// <summary>
        /// Address of the full privacy policy; null when there is none.
        /// </summary>
        public string PolicyUrl { get; set; }
        public bool Accepted { get; set; }
    }
}
