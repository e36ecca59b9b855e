/*
 * Turns a JSON bridge message into a status string and a Payment using Json.NET.
 */
using System;
using MelveDor.Client.Payments;
using Newtonsoft.Json;

namespace TelraZo.PaymentGateway
{
    public class AppBridgeDataObject
    {
        public string Status { get; set; }
        public Payment DataObject { get; set; }
        public static AppBridgeDataObject FromMessage(string data)
        {
            // Any exception while parsing, such as one from malformed JSON, is swallowed and
            // yields null, so callers must check for null.
            try {
                return JsonConvert.DeserializeObject<AppBridgeDataObject>(data);
            } catch (Exception) {
                return null;
            }
        }

    }
}
