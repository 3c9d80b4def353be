/*
 * Reads the JSON reply to an email request through Newtonsoft.Json. Every field is a nullable
 * string, so a key missing from the reply leaves its property null.
 */
using Newtonsoft.Json;

namespace TaldeDex.Services.Domain.Modules.Notifications.Entities
{
    public class OAuth2EmailResponse
    {

        [JsonProperty("accion")]
        public string? Action { get; set; }

        [JsonProperty("estado")]
        public string? Status { get; set; }

        [JsonProperty("valor")]
        public string? Value { get; set; }

        [JsonProperty("observacion")]
        public string? Observation { get; set; }
    }
}
