/*
 * Maps the core employee record to the Funcionario table. Every property is stored under the
 * column name its Column attribute gives, not under the property name. Id is the primary key
 * through the Key attribute; the other columns are nullable, so any of them can come back empty.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Employees.Entities
{
    [Table("Funcionario")]
    public class BaseEmployee
    {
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
