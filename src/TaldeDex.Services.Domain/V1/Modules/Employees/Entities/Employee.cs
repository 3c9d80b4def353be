/*
 * Extends BaseEmployee with Password and RoleId, bound to columns Constrasena and CodigoRol.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.V1.Modules.Employees.Entities
{
    public class Employee : BaseEmployee
    {
        [Column("Constrasena")]
        public string? Password { get; set; }

        [Column("CodigoRol")]
        public bool? RoleId { get; set; }
    }
}
