/*
 * Turns a JSON message into a status string and a payment object; any exception during
 * deserialization is swallowed, so FromMessage returns null and callers must check for it.
 */
using System;
using Newtonsoft.Json;
using MelveDor.Client.Payments;

namespace TelraZo.PaymentGateway
{
    public class AppBridgeDataObject
    {
        public string Status { get; set; }

        public Payment DataObject { get; set; }

        public static AppBridgeDataObject FromMessage(string data)
        {
            try
            {
                return JsonConvert.DeserializeObject<AppBridgeDataObject>(data);
            }
            catch(Exception)
            {
                return null;
            }
        }
    }
}
