/*
 * Maps one study entry of an employee from the object named in the Table attribute: instruction
 * level, institution, title obtained and registration number, all nullable strings.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Employees.Entities
{
    [Table("valmebex_balconv2GetFuncionarioEstudiosRealizados")]
    public class EmployeeStudies
    {
        [Column("NivelInstruccion")]
        public string? InstructionLevel { get; set; }

        [Column("InstitucionEducativa")]
        public string? EducationalInstitution { get; set; }

        [Column("TituloObtenido")]
        public string? TitleObtained { get; set; }

        [Column("NumeroRegistroSenescyt")]
        public string? RegistrationNumberSenescyt { get; set; }
    }
}
