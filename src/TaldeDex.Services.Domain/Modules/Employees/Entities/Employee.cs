/*
 * Adds the Password and RoleId columns to the employee fields inherited from BaseEmployee, using
 * the same column-attribute mapping.
 */
using TaldeDex.Services.Domain.Modules.Employees.Entities;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Employees.Entities
{
    public class Employee : BaseEmployee
    {
        [Column("Constrasena")]
        public string? Password { get; set; }

        [Column("CodigoRol")]
        public bool? RoleId { get; set; }
    }
}
