/*
 * Maps a login result row to properties. The Spanish column names differ from the property names,
 * so the Column attributes decide the binding, and no property carries a Key attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Security.Entities {
    /// <summary>
    /// Resultado del SP de login
    /// </summary>
    [Table("Portal_Login")]
    public class LoginResult {
        [Column("resp")]
        public string ResponseMessage { get; set; }

        [Column("CodigoFuncionario")]
        public int EmployeeId { get; set; }

        [Column("IdentificacionFuncionario")]
        public string IdentificationNumber { get; set; }

        [Column("NombreCompleto")]
        public string FullName { get; set; }
    }
}
