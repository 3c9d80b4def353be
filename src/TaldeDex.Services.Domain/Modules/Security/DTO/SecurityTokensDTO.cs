/*
 * Carries a security token row without persistence attributes. Each property matches
 * SecurityTokens by name and type, and the nullable flags keep null apart from false.
 */
using System;

namespace TaldeDex.Services.Domain.Modules.Security.DTO {
    /// <summary>
    /// DTO para tokens de seguridad
    /// </summary>
    public class SecurityTokensDTO {
        public string Token { get; set; } = string.Empty;
        public string Origin { get; set; }
        public int? ModelId { get; set; }
        public string ModelKey { get; set; }
        public DateTime? ExpirationDateTime { get; set; }
        public bool? IsValid { get; set; }
        public bool? IsUsed { get; set; }
        public string AdditionalInformation { get; set; }
        public string UserCreated { get; set; }
    }
}
