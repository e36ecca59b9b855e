/*
 * Stores a country's name and code, plus nested bank account details: labels, examples and regex
 * pattern strings for account and routing numbers, and whether a routing number is required.
 */
namespace MelveDor.Client.v1.Model
{
    public class Country
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public BankAccountDetails BankAccountFormat { get; set; }

        /// <summary>
        /// Returns Name unchanged, so the result is null until Name is set.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        public class BankAccountDetails
        {
            public string AccountNumberLabel { get; set; }
            public string AccountNumberExample { get; set; }
            public string AccountNumberRegex { get; set; }
            public bool RoutingNumberRequired { get; set; }
            public string RoutingNumberLabel { get; set; }
            public string RoutingNumberExample { get; set; }
            public string RoutingNumberRegex { get; set; }
        }
    }
}
