/*
 * Maps the NotificacionesTemplate table. The database generates Codigo as Id, Code and Title are
 * required and capped at 50 and 180 characters, and TemplateContent has no length cap.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Vacations.Entities {
    /// <summary>
    /// Templates de notificaciones por correo electrónico
    /// </summary>
    [Table("NotificacionesTemplate")]
    public class NotificacionTemplate {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("Codigo")]
        public int Id { get; set; }

        /// <summary>
        /// Starts as an empty string, which Required rejects by default, so a code must be set
        /// before validation passes. Title behaves the same way.
        /// </summary>
        [Required]
        [Column("Code")]
        [StringLength(50)]
        public string Code { get; set; } = string.Empty;

        [Required]
        [Column("Titulo")]
        [StringLength(180)]
        public string Title { get; set; } = string.Empty;

        [Column("Asunto")]
        [StringLength(180)]
        public string Subject { get; set; }

        [Column("Descripcion")]
        [StringLength(180)]
        public string Description { get; set; }

        [Column("Template")]
        public string TemplateContent { get; set; }

        [Required]
        [Column("Estado")]
        public bool Status { get; set; }
    }
}
