namespace MelveDor.Client.v1.Model
{
    public class Login
    {
        /// <summary>
        /// The account's api key, sent back as x-melvedor-apikey.
        /// </summary>
        public string Key { get; set; }
        public long AccountID { get; set; }
    }
}
