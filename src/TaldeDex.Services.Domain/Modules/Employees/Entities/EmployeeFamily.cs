/*
 * Maps one family member of an employee to the Familiar table, keyed by Id. Three optional lookup
 * ids point at rows of the configuration table, and each is reachable through a navigation
 * property. The flags IsDisabled, HasCatastrophicIllness, IsActive, IsGPActive and
 * HasTaxableIncome are non-nullable, so each always holds true or false.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Employees.Entities
{
    [Table("Familiar")]
    public class EmployeeFamily
    {
        [Key]
        [Column("CodigoFamiliar")]
        public int Id { get; set; }

        [Column("NombreFamiliar")]
        public string? FirstName { get; set; }

        [Column("PrimerApellidoFamiliar")]
        public string? LastName1 { get; set; }

        [Column("SegundoApellidoFamiliar")]
        public string? LastName2 { get; set; }

        /// <summary>
        /// Age and BirthDate are stored as separate columns; nothing in this class derives one from
        /// the other.
        /// </summary>
        [Column("EdadFamiliar")]
        public short? Age { get; set; }

        [Column("EscolaridadFamiliar")]
        public string? EducationLevel { get; set; }

        [Column("ProfesionFamiliar")]
        public string? Profession { get; set; }

        [Column("FechaNacimiento")]
        public DateTime? BirthDate { get; set; }

        [Column("EsDiscapacitado")]
        public bool IsDisabled { get; set; }

        [Column("EnfermedadCatastrofica")]
        public bool HasCatastrophicIllness { get; set; }

        /// <summary>
        /// Each lookup id is tied to its navigation by the ForeignKey attribute on the navigation
        /// property below.
        /// </summary>
        [Column("Sexo")]
        public int? GenderId { get; set; }

        /// <summary>
        /// DisabilityDegree is a nullable decimal, so it can stay empty even when IsDisabled is
        /// true.
        /// </summary>
        [Column("GradoDiscapacidad")]
        public decimal? DisabilityDegree { get; set; }

        [Column("CodigoRelacionFamiliar")]
        public int? FamilyRelationshipId { get; set; }

        [Column("CodigoEstadoCivil")]
        public int? MaritalStatusId { get; set; }

        [Column("FechaEvento")]
        public DateTime? EventDate { get; set; }

        [Column("EstadoFamiliar")]
        public bool IsActive { get; set; }

        [Column("Observacion")]
        public string? Observation { get; set; }

        [Column("CampoAdicional")]
        public string? AdditionalField { get; set; }

        /// <summary>
        /// EmployeeId uses the same column name as BaseEmployee's key, CodigoFuncionario. It is
        /// nullable, so a row may name no employee.
        /// </summary>
        [Column("CodigoFuncionario")]
        public int? EmployeeId { get; set; }

        [Column("IdentificacionFamiliar")]
        public string? IdentificationNumber { get; set; }

        [Column("RutaArchivo")]
        public string? FilePath { get; set; }

        [Column("EstadoGP")]
        public bool IsGPActive { get; set; }

        [Column("IngresosGrabados")]
        public bool HasTaxableIncome { get; set; }

        /// <summary>
        /// The navigations are virtual and nullable. Each is null whenever its id is null, and
        /// otherwise holds the setting only once it has been loaded.
        /// </summary>
        [ForeignKey("GenderId")]
        public virtual ConfigurationSetting? Gender { get; set; }
        [ForeignKey("FamilyRelationshipId")]
        public virtual ConfigurationSetting? FamilyRelationship { get; set; }
        [ForeignKey("MaritalStatusId")]
        public virtual ConfigurationSetting? MaritalStatus { get; set; }
    }
}
