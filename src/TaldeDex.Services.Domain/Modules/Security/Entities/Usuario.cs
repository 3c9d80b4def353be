/*
 * Maps user rows: User binds the Funcionario table column by column with CodigoFuncionario as key,
 * and UserNomina extends BaseEmployee with password and role columns. User.Status is text while
 * LoginResponseDTO.Status is bool?, so building a login response from a User needs a conversion.
 */
using TaldeDex.Services.Domain.Modules.Employees.Entities;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Security.Entities {
    /// <summary>
    /// Modelo Usuario base
    /// </summary>
    [Table("Funcionario")]
    public class User {
        /// <summary>
        /// This is the key. LoginResult.EmployeeId reads a column with the same name,
        /// CodigoFuncionario.
        /// </summary>
        [Key]
        [Column("CodigoFuncionario")]
        public int UserId { get; set; }

        [Column("NombreCompleto")]
        public string FullName { get; set; }
        [Column("NombrePreferidoCompleto")]
        public string PreferredFullName { get; set; }
        [Column("IdentificacionFuncionario")]
        public string IdentificationNumber { get; set; }
        [Column("CorreoElectronicoFuncionario")]
        public string WorkEmail { get; set; }
        [Column("CorreoElectronicoFuncionarioPersonal")]
        public string PersonalEmail { get; set; }
        [Column("Constrasena")]
        public string Password { get; set; }
        [Column("EstadoFuncionario")]
        public string Status { get; set; }
    }

    /// <summary>
    /// Modelo Usuario de nómina
    /// </summary>
    public class UserNomina : BaseEmployee {
        /// <summary>
        /// Binds to the same column name as User.Password, declared again on this type.
        /// </summary>
        [Column("Constrasena")]
        public string Password { get; set; }
        [Column("CodigoRol")]
        public bool? RoleId { get; set; }
    }
}
