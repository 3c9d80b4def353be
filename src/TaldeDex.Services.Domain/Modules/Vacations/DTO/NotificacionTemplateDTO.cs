/*
 * Carries a notification template without persistence attributes. Properties match
 * NotificacionTemplate by name and type, and Code and Title start as empty strings rather than
 * null.
 */
namespace TaldeDex.Services.Domain.Modules.Vacations.DTO {
    /// <summary>
    /// DTO para el template de notificaciones
    /// </summary>
    public class NotificacionTemplateDTO {
        public int Id { get; set; }
        public string Code { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Subject { get; set; }
        public string Description { get; set; }
        public string TemplateContent { get; set; }
        public bool Status { get; set; }
    }
}
