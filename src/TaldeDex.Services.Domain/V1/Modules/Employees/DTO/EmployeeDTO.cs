/*
 * Extends the base employee DTO with Password and RoleId; inherited ToString omits both.
 */
namespace TaldeDex.Services.Domain.V1.Modules.Employees.DTO
{
    public class EmployeeDTO : BaseEmployeeDTO
    {
        public string? Password { get; set; }

        public bool? RoleId { get; set; }
    }
}
