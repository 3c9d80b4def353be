using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Employees.Entities
{
    /// <summary>
    /// Shared lookup table; EmployeeFamily's gender, relationship and marital status point here.
    /// </summary>
    [Table("Configuraciones")]
    public class ConfigurationSetting
    {
        [Key]
        [Column("CodigoConfiguracion")]
        public int Id { get; set; }

        [Column("DescripcionConfiguracion")]
        public string? Description { get; set; }

        [Column("EstadoConfiguracion")]
        public bool? IsActive { get; set; }

        [Column("ValorConfiguracion")]
        public string? Value { get; set; }

        /// <summary>
        /// Groups settings by the field they apply to; filter on it when listing options.
        /// </summary>
        [Column("ColumnaConfiguracion")]
        public string? Column { get; set; }
    }
}
