/*
 * Carries an outgoing mail header without persistence attributes. Each property matches
 * EmailHeaderNotification by name and type, but the entity's StringLength and Required limits are
 * not declared here. The body is held both as bytes in Body and as text in BodyText.
 */
using System;

namespace TaldeDex.Services.Domain.Modules.Vacations.DTO {
    /// <summary>
    /// DTO para el header de notificaciones de email
    /// </summary>
    public class EmailHeaderNotificationDTO {
        public int Id { get; set; }
        public string Subject { get; set; } = string.Empty;
        public string EmailTo { get; set; }
        public string EmailCC { get; set; }
        public string EmailBCC { get; set; }
        public byte[] Body { get; set; }
        public string BodyText { get; set; }
        public string Requester { get; set; }
        public bool HasAttachment { get; set; }
        public bool IsSent { get; set; }
        public string Observation { get; set; }
        public string AuditUser { get; set; }
        public DateTime? AuditDate { get; set; }
    }
}
