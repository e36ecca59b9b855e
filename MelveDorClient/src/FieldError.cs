using Newtonsoft.Json;

namespace MelveDor.Client
{
    /// <summary>
    /// Describes one validation message, tied to a single named field.
    /// </summary>
    public class FieldError
    {
        public FieldError()
        {
        }

        /// <summary>
        /// The name of the field that this message is about.
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// A message about the filed, usually related to validation errors
        /// </summary>
        public string Message { get; set; }


        /// <summary>
        /// Returns data related to this erro
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Typed data if any 
        /// </summary>
        public T GetDataFromJson<T>()
        {
            // Data is turned into text with ToString and parsed as JSON, so its text form must be
            // valid JSON for T. A null Data throws before any parsing happens.
            return JsonConvert.DeserializeObject<T>(Data.ToString());
        }
}
}
