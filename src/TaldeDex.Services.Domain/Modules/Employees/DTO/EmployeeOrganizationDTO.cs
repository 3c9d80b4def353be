/*
 * Carries one employee's organization placement, as mapped from EmployeeOrganization: branch, job,
 * contract type, salary, reporting line and cost centers.
 */
namespace TaldeDex.Services.Domain.Modules.Employees.DTO
{
    public class EmployeeOrganizationDTO
    {
        public string? Branch { get; set; }
        public string? JobName { get; set; }
        public string? ContractTypeName { get; set; }
        /// <summary>
        /// Salary and EmployeeCalculationDate are non-nullable, so unset values read as zero and
        /// DateTime.MinValue.
        /// </summary>
        public decimal Salary { get; set; }
        public DateTime EmployeeCalculationDate { get; set; }
        public string? ReportsTo { get; set; }
        public string? CostCenter1 { get; set; }
        public string? CostCenter2 { get; set; }
        public string? FR { get; set; }
        public string? DC { get; set; }
        public string? DT { get; set; }
    }
}
