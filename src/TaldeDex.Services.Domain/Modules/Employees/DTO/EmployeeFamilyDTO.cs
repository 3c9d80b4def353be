/*
 * Carries one family member of an employee, field for field like the EmployeeFamily entity. Each
 * lookup id is paired with an optional object of the shared configuration setting type. The
 * SharedDTO alias keeps that shared namespace's type names apart from this namespace's.
 */
using SharedDTO = TaldeDex.Services.Domain.Modules.Shared.DTO;

namespace TaldeDex.Services.Domain.Modules.Employees.DTO
{
    public class EmployeeFamilyDTO
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string? LastName1 { get; set; }
        public string? LastName2 { get; set; }
        public short? Age { get; set; }
        public string? EducationLevel { get; set; }
        public string? Profession { get; set; }
        public DateTime? BirthDate { get; set; }
        public bool IsDisabled { get; set; }
        public bool HasCatastrophicIllness { get; set; }
        public int? GenderId { get; set; }
        public decimal? DisabilityDegree { get; set; }

        public int? FamilyRelationshipId { get; set; }

        public int? MaritalStatusId { get; set; }

        public DateTime? EventDate { get; set; }
        public bool IsActive { get; set; }
        public string? Observation { get; set; }
        public string? AdditionalField { get; set; }
        public int? EmployeeId { get; set; }
        public string? IdentificationNumber { get; set; }
        public string? FilePath { get; set; }
        public bool IsGPActive { get; set; }
        public bool HasTaxableIncome { get; set; }

        /// <summary>
        /// Gender, FamilyRelationship and MaritalStatus hold the settings for GenderId,
        /// FamilyRelationshipId and MaritalStatusId, and stay null unless the caller fills them.
        /// </summary>
        public virtual SharedDTO.ConfigurationSettingDTO? Gender { get; set; }
        public virtual SharedDTO.ConfigurationSettingDTO? FamilyRelationship { get; set; }
        public virtual SharedDTO.ConfigurationSettingDTO? MaritalStatus { get; set; }
    }
}
