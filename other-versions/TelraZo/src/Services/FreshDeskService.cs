/*
 * Sends user feedback to Freshdesk. SendFeedbackAsync builds an anonymous JSON body from the
 * message and device details, then posts it to the configured tickets endpoint with basic auth.
 * CreateTicketRequest is a typed model of such a request, with preset defaults.
 */
using Flurl;
using Flurl.Http;
using MelveDor.Client.v1.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelraZo.Services
{
    public class FreshdeskFeedbackService : IFeedbackService
    {
        public FreshdeskFeedbackService()
        {

        }

        /// <summary>
        /// Throws if device is null, since it is read before anything is sent.
        /// </summary>
        public async Task<bool> SendFeedbackAsync(string name, string email, string message, UserDevice device)
        {
            // The device details and the message are joined with <br> tags, so this text is meant
            // to be rendered as HTML.
            var problem = $"Device:<br>{device.OS}, {device.OSVersion}, {device.Model}, {device.AppVersion}<br><br>Feedback:<br>{message}";
            var dto = new
            {
                subject = $"{device.AppMode} feedback ({device.OS})",
                name = name,
                email = email,
                description = problem,
                priority = 2,
                status = 2,
                source = 9
            };

            // https://developers.freshdesk.com/v2/reference
            var url = SharedAppSettings.Current.FRESHDESK_URL;
            var key = SharedAppSettings.Current.FRESHDESK_KEY;

            // The key is passed as the basic-auth user name with "X" as the password, and the
            // request gives up after 15 seconds.
            var req = url
            .AppendPathSegment("/tickets")
            .WithTimeout(TimeSpan.FromSeconds(15))
            .WithBasicAuth(key, "X");

            // The response body is read and then discarded. An HTTP error status or a timeout
            // surfaces as an exception from Flurl, so true is returned only after a successful
            // post.
            await req
            .PostJsonAsync(dto)
            .ReceiveString();
            return true;
        }
    }

    #region Freshdesk

    // https://developers.freshdesk.com/api/#create_ticket
    internal class CreateTicketRequest
    {
        public CreateTicketRequest()
        {
            // Collections start empty rather than null, so callers can add fields and tags
            // directly.
            custom_fields = new Dictionary<string, string>();
            tags = new List<string>().ToArray();
            // CreateTicketRequest defaults to priority 1 and status 2.
            priority = 1; // low
            status = 2; // open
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
    #endregion
}
