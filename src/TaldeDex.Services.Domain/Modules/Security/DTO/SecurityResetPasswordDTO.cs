/*
 * Carry data for a password reset: PasswordResetDTO holds the user name, new password and
 * authorizing token, and PasswordResetNotificationDTO holds the recipient and audit details for
 * the reset mail.
 */
namespace TaldeDex.Services.Domain.Modules.Security.DTO {
    /// <summary>
    /// DTO para reseteo de contraseña
    /// </summary>
    public class PasswordResetDTO {
        /// <summary>
        /// The compiler enforces only this member in object initializers, so Password and
        /// AuthorizedToken may still be null.
        /// </summary>
        public required string UserName { get; set; }
        public string Password { get; set; }
        public string AuthorizedToken { get; set; }
    }

    /// <summary>
    /// DTO para notificación de reset de contraseña
    /// </summary>
    public class PasswordResetNotificationDTO {
        /// <summary>
        /// This member is not required, so it reads 0 when left unset.
        /// </summary>
        public int ModelId { get; set; }
        public required string Names { get; set; }
        public required string Identification { get; set; }
        public required string Email { get; set; }
        public required string AuditUser { get; set; }
        public required string Requester { get; set; }
        public string CopyEmails { get; set; }
        public string UrlRedirect { get; set; }
        public string Observation { get; set; }
        public string Message { get; set; }
    }
}
