/*
 * Links one Company to one Account, with the connection's kind and status from the API constants
 * and an optional message.
 */
using MelveDor.Api.Constants;

namespace MelveDor.Client.v1.Model
{
    public class Connection
    {
        public long Id { get; set; }
        public Company Company { get; set; }
        public Account Account { get; set; }
        public ConnectionTypes Type { get; set; }
        public ConnectionStatuses Status { get; set; }
        public string Message { get; set; }
    }
}
