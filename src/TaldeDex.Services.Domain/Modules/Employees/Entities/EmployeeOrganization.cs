/*
 * Maps one employee's organization placement from the database object named in the Table
 * attribute. Each property is read from the column its Column attribute gives. No key is declared
 * in this class.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Employees.Entities
{
    [Table("valmebex_balconv2GetFuncionarioOrganizacion")]
    public class EmployeeOrganization
    {
        [Column("Sucursal")]
        public string? Branch { get; set; }

        [Column("NombreCargo")]
        public string? JobName { get; set; }

        [Column("NombreTipoContratacion")]
        public string? ContractTypeName { get; set; }

        /// <summary>
        /// Salary and EmployeeCalculationDate are the only non-nullable members, so each always
        /// holds a value.
        /// </summary>
        [Column("Sueldo")]
        public decimal Salary { get; set; }

        [Column("FechaCalculoFuncionario")]
        public DateTime EmployeeCalculationDate { get; set; }

        [Column("ReportaA")]
        public string? ReportsTo { get; set; }

        [Column("CentroCosto1")]
        public string? CostCenter1 { get; set; }

        [Column("CentroCosto2")]
        public string? CostCenter2 { get; set; }

        [Column("FR")]
        public string? FR { get; set; }

        [Column("DC")]
        public string? DC { get; set; }

        [Column("DT")]
        public string? DT { get; set; }
    }
}
