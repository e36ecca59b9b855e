namespace MelveDor.Client.v1.Model
{
    public class Currency
    {
        public string Code { get; set; }
        public string Symbol { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// True when amounts are whole units (no minor unit), as for JPY.
        /// </summary>
        public bool ZeroDecimal { get; set; }
    }
}
