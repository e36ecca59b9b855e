/*
 * Holds the web address that ConnectAsync reads from the connect reply.
 */
namespace TelraZo.Services.Api.Locations
{
    public class VirtualClassConnection
    {
        public string WebUrl { get; set; }
    }
}
