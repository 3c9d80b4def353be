using TaldeDex.Services.Domain.Modules.Employees.DTO;

namespace TaldeDex.Services.Domain.Modules.Security.DTO
{
    /// <summary>
    /// Employee fields plus credentials and role.
    /// </summary>
    public class UserNominaDTO : BaseEmployeeDTO
    {
        public string? Password { get; set; }
        /// <summary>
        /// RoleId is a bool?, and it lines up with Employee.RoleId, which maps to the CodigoRol
        /// column.
        /// </summary>
        public bool? RoleId { get; set; }
    }
}
