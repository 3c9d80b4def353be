/*
 * Maps the core employee record onto table Funcionario through data-annotation attributes. Each
 * property is bound to an explicitly named column, so C# names differ from the schema. Only Id is
 * marked as key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.V1.Modules.Employees.Entities
{
    [Table("Funcionario")]
    public class BaseEmployee
    {
        /// <summary>
        /// Key column CodigoFuncionario, which Employee inherits along with every other mapping
        /// here.
        /// </summary>
        [Key]
        [Column("CodigoFuncionario")]
        public int Id { get; set; }

        [Column("NombreCompleto")]
        public string? FullName { get; set; }

        [Column("NombrePreferidoCompleto")]
        public string? PreferredFullName { get; set; }

        [Column("IdentificacionFuncionario")]
        public string? Identification { get; set; }

        [Column("CorreoElectronicoFuncionario")]
        public string? WorkEmail { get; set; }

        [Column("CorreoElectronicoFuncionarioPersonal")]
        public string? PersonalEmail { get; set; }

        [Column("EstadoFuncionario")]
        public bool? Status { get; set; }

        [Column("CodigoJefeFuncionario")]
        public int? SupervisorId { get; set; }

        [Column("EsPrimerIngreso")]
        public bool? IsFirstAccess { get; set; }
                
        [Column("CodigoRelacion")]
        public int? RelationId { get; set; }
    }
}
