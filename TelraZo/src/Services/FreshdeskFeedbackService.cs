/*
 * Turns user feedback into a helpdesk ticket and posts it as JSON to the tickets endpoint under
 * the configured API base. The subject combines the app mode and the OS, and the HTML body lists
 * the device details before the message. Requests use basic auth, with the key as user name and
 * 'X' as password, and time out after 15 seconds.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using Flurl;
using Flurl.Http;


namespace TelraZo.Services
{
    public class FreshdeskFeedbackService : IFeedbackService
    {
        private readonly string _freshdeskApiUrl = "https://helpdesk.example/api/v2";
        private readonly string _apiKey = "<FRESHDESK_API_KEY>";

        public FreshdeskFeedbackService()
        {
        }



        public async Task<bool> SendFeedbackAsync(string name, string email, string message, UserDevice device)
        {
            // device must not be null; its fields are separated with <br> tags because the
            // description is HTML.
            var feedback = $"Device:<br>{device.OS}, {device.OSVersion}, {device.Model}, {device.AppVersion}<br><br>Feedback:<br>{message}";
            var request = new
            {
                subject = $"{device.AppMode} feedback ({device.OS})",
                name = name,
                email = email,
                description = feedback,
                priority = 2,
                status = 2,
                source = 9
            };

            // Flurl throws on a timeout or a non-success status, so true means the post succeeded;
            // the response text is read and then discarded.
            await _freshdeskApiUrl.AppendPathSegment("/tickets")
                                  .WithTimeout(TimeSpan.FromSeconds(15))
                                  .WithBasicAuth(_apiKey, "X")
                                  .PostJsonAsync(request)
                                  .ReceiveString();
            return true;
        }
    }

    class CreateTicketRequest
    {

        public CreateTicketRequest()
        {
            custom_fields = new Dictionary<string, string>();
            tags = new List<string>().ToArray();
            priority = 1;
            status = 2;
        }
        public string name { get; set; }
        public string email { get; set; }
        public string subject { get; set; }
        public string type { get; set; }
        public string description { get; set; }
        public string description_html { get; set; }
        public Dictionary<string, string> custom_fields { get; set; }
        public string[] tags { get; set; }
        public int priority { get; set; }
        public int status { get; set; }
    }
}
