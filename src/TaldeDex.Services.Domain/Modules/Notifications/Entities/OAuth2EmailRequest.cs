/*
 * Shapes the JSON body of an email request for Newtonsoft.Json, with the JSON key of each field
 * set by its JsonProperty attribute rather than by the property name.
 */
using Newtonsoft.Json;

namespace TaldeDex.Services.Domain.Modules.Notifications.Entities
{
    public class OAuth2EmailRequest
    {

        [JsonProperty("to")]
        public required List<string> To { get; set; }

        /// <summary>
        /// CC and CCo are left out of the JSON when null, while To, Subject, Body and OriginSystem
        /// must be set at construction because they are required.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "cc")]
        public List<string>? CC { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "cco")]
        public List<string>? CCo { get; set; }

        [JsonProperty("asunto")]
        public required string Subject { get; set; }

        [JsonProperty("body")]
        public required string Body { get; set; }

        [JsonProperty("sistema_solicitante")]
        public required string OriginSystem { get; set; }
    }
}
