/*
 * Extends the base employee fields with Password and RoleId, matching the Employee entity.
 */
using TaldeDex.Services.Domain.Modules.Employees.DTO;

namespace TaldeDex.Services.Domain.Modules.Employees.DTO
{
    public class EmployeeDTO : BaseEmployeeDTO
    {
        public string? Password { get; set; }
        public bool? RoleId { get; set; }
    }
}
