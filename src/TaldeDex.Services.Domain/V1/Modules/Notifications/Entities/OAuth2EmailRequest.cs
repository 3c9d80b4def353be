using Newtonsoft.Json;

namespace TaldeDex.Services.Domain.V1.Modules.Notifications.Entities
{
    /// <summary>
    /// Modelo para enviar correos electrónicos con autenticación OAuth2
    /// </summary>
    public class OAuth2EmailRequest
    {
        /// <summary>
        /// Destinatarios del correo electrónico
        /// </summary>
        [JsonProperty("to")]
        public required List<string> To { get; set; }
        
        /// <summary>
        /// Destinatarios en copia (opcional)
        /// </summary>
        [JsonProperty("cc", NullValueHandling = NullValueHandling.Ignore)]
        public List<string>? CC { get; set; }
        
        /// <summary>
        /// Destinatarios en copia oculta (opcional)
        /// </summary>
        [JsonProperty("cco", NullValueHandling = NullValueHandling.Ignore)]
        public List<string>? CCo { get; set; }

        /// <summary>
        /// Asunto del correo electrónico
        /// </summary>
        [JsonProperty("asunto")]
        public required string Subject { get; set; }
        
        /// <summary>
        /// Contenido del cuerpo del mensaje
        /// </summary>
        [JsonProperty("body")]
        public required string Body { get; set; }
        
        /// <summary>
        /// Sistema origen que solicita el envío del correo
        /// </summary>
        [JsonProperty("sistema_solicitante")]
        public required string OriginSystem { get; set; }
    }
}
