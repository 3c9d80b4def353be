/*
 * Maps one employee bank account from the database object named in the Table attribute. No key is
 * declared in this class.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Employees.Entities
{
    [Table("valmebex_balconv2GetFuncionarioBanco")]
    public class EmployeeBankAccount
    {
        [Column("Identificacion")]
        public string? IdentificationNumber { get; set; }

        [Column("NombreCompleto")]
        public string? FullName { get; set; }

        [Column("Email")]
        public string? Email { get; set; }

        [Column("TipoCuenta")]
        public string? AccountType { get; set; }

        [Column("NombreBanco")]
        public string? BankName { get; set; }
        
        /// <summary>
        /// AccountNumber defaults to an empty string, so a new instance never starts with it null.
        /// </summary>
        [Column("NumeroCuentaBancaria")]
        public string AccountNumber { get; set; } = string.Empty;
    }
}
