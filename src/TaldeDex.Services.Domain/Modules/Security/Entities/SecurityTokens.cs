/*
 * Persists a token row whose key is the token text itself, so there is one row per token value.
 * Each row also records the model it belongs to, its expiry, and its validity and use flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Security.Entities {
    /// <summary>
    /// Tokens de seguridad para aprobaciones y notificaciones
    /// </summary>
    [Table("SecurityTokens")]
    public class SecurityTokens {
        /// <summary>
        /// Defaults to an empty string, and StringLength caps it at 512 characters under
        /// data-annotation validation.
        /// </summary>
        [Key]
        [Column("Token")]
        [StringLength(512)]
        public string Token { get; set; } = string.Empty;

        [Column("Origin")]
        [StringLength(100)]
        public string Origin { get; set; }

        [Column("ModelId")]
        public int? ModelId { get; set; }

        [Column("ModelKey")]
        [StringLength(255)]
        public string ModelKey { get; set; }

        [Column("ExpirationDateTime")]
        public DateTime? ExpirationDateTime { get; set; }

        /// <summary>
        /// IsValid and IsUsed are nullable, so a row can hold true, false or null, and a check must
        /// handle null on its own.
        /// </summary>
        [Column("IsValid")]
        public bool? IsValid { get; set; }

        [Column("IsUsed")]
        public bool? IsUsed { get; set; }

        [Column("AdditionalInformation")]
        public string AdditionalInformation { get; set; }

        [Column("UserCreated")]
        [StringLength(255)]
        public string UserCreated { get; set; }
    }
}
