/*
 * Holds one employee bank account with the same fields as the EmployeeBankAccount entity;
 * AccountNumber starts as an empty string rather than null.
 */
namespace TaldeDex.Services.Domain.Modules.Employees.DTO
{
    public class EmployeeBankAccountDTO
    {
        public string? IdentificationNumber { get; set; }

        public string? FullName { get; set; }

        public string? Email { get; set; }
        public string? AccountType { get; set; }
        public string? BankName { get; set; }
        public string AccountNumber { get; set; } = string.Empty;
    }
}
