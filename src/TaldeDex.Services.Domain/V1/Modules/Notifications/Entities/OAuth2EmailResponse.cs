using Newtonsoft.Json;

namespace TaldeDex.Services.Domain.V1.Modules.Notifications.Entities
{
    /// <summary>
    /// Modelo para la respuesta del servicio de envío de correos electrónicos
    /// </summary>
    public class OAuth2EmailResponse
    {
        /// <summary>
        /// Acción realizada por el servicio
        /// </summary>
        [JsonProperty("accion")]
        public string? Action { get; set; }
        
        /// <summary>
        /// Estado de la respuesta
        /// </summary>
        [JsonProperty("estado")]
        public string? Status { get; set; }
        
        /// <summary>
        /// Valor retornado por el servicio
        /// </summary>
        [JsonProperty("valor")]
        public string? Value { get; set; }
        
        /// <summary>
        /// Observaciones adicionales sobre el resultado
        /// </summary>
        [JsonProperty("observacion")]
        public string? Observation { get; set; }
    }
}
