namespace TaldeDex.Services.Domain.Modules.Security.Entities {
    /// <summary>
    /// Respuesta del servicio de obtención de token
    /// </summary>
    public class ResponseAccessToken {
        /// <summary>
        /// The snake_case names match the JSON fields, so Newtonsoft.Json binds them without
        /// attributes.
        /// </summary>
        public string token_type { get; set; }
        /// <summary>
        /// Both expiry values are strings. Parse them before using them as seconds.
        /// </summary>
        public string expires_in { get; set; }
        public string ext_expires_in { get; set; }
        public string access_token { get; set; }
    }

    /// <summary>
    /// Configuración para acceso externo
    /// </summary>
    public class SecurityExternalAccessConfig {
        /// <summary>
        /// The endpoint and the client credentials used to request a ResponseAccessToken.
        /// </summary>
        public string Url { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Scope { get; set; }
    }
}
