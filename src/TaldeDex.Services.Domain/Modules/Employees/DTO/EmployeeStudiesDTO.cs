/*
 * Carries one study entry of an employee: level, institution, title obtained and registration
 * number.
 */
namespace TaldeDex.Services.Domain.Modules.Employees.DTO
{
    public class EmployeeStudiesDTO
    {
        public string? InstructionLevel { get; set; }
        public string? EducationalInstitution { get; set; }
        public string? TitleObtained { get; set; }
        public string? RegistrationNumberSenescyt { get; set; }
    }
}
