/*
 * Carries a user's identity, emails and password. Unlike the employee DTOs, Status here is a
 * string, and the identification field is named IdentificationNumber.
 */
namespace TaldeDex.Services.Domain.Modules.Security.DTO
{
    public class UserDTO
    {
        public int Id { get; set; }
        public string? FullName { get; set; }
        public string? PreferredFullName { get; set; }
        public string? IdentificationNumber { get; set; }
        public string? WorkEmail { get; set; }
        public string? PersonalEmail { get; set; }
        public string? Password { get; set; }
        public string? Status { get; set; }
    }
}
