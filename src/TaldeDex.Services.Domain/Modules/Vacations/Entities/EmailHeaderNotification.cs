/*
 * Maps a row of the EnvioMail_Cabecera mail header table. The database assigns Id, and Column
 * attributes rename columns such as EmailCCO, Body2 and solicitante to English properties. The
 * length caps and Required markers are data annotations and take effect wherever those are
 * validated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Vacations.Entities {
    /// <summary>
    /// Header para envío de correos electrónicos de notificación de vacaciones
    /// </summary>
    [Table("EnvioMail_Cabecera")]
    public class EmailHeaderNotification {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Required rejects empty strings by default, so the empty default fails validation until a
        /// subject is set.
        /// </summary>
        [Required]
        [Column("Subject")]
        [StringLength(100)]
        public string Subject { get; set; } = string.Empty;

        [Column("EmailTO")]
        [StringLength(250)]
        public string EmailTo { get; set; }

        [Column("EmailCC")]
        public string EmailCC { get; set; }

        [Column("EmailCCO")]
        public string EmailBCC { get; set; }

        [Column("Body")]
        public byte[] Body { get; set; }

        [Column("Body2")]
        public string BodyText { get; set; }

        /// <summary>
        /// Capped at 10 characters, far shorter than the mail address columns.
        /// </summary>
        [Column("solicitante")]
        [StringLength(10)]
        public string Requester { get; set; }

        [Required]
        [Column("TieneAdjunto")]
        public bool HasAttachment { get; set; }

        /// <summary>
        /// Defaults to false when not set, so a new header counts as unsent.
        /// </summary>
        [Required]
        [Column("Enviado")]
        public bool IsSent { get; set; }

        [Column("Observacion")]
        [StringLength(50)]
        public string Observation { get; set; }

        [Column("UsuarioAuditoria")]
        [StringLength(50)]
        public string AuditUser { get; set; }

        [Column("FechaAuditoria")]
        public DateTime? AuditDate { get; set; }
    }
}
