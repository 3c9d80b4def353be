/*
 * Carries the full profile of one employee as the EmployeeInfo entity shapes it, plus three nested
 * parts: one organization record, a list of bank accounts and a list of studies. On the entity
 * those parts are NotMapped, so whatever builds the entity must fill them; this DTO only passes
 * them on.
 */
namespace TaldeDex.Services.Domain.Modules.Employees.DTO
{
    public class EmployeeInfoDTO
    {
        public int EmployeeId { get; set; }
        public int? IdentificationTypeCode { get; set; }
        public string? IdentificationNumber { get; set; }
        public string? SocialSecurityCode { get; set; }
        public string? FullName { get; set; }
        public string? PreferredName { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string? MaritalStatus { get; set; }
        public string? Gender { get; set; }
        public string? GenderIdentity { get; set; }
        public string? Ethnicity { get; set; }
        public string? Region { get; set; }
        public string? BloodType { get; set; }
        public string? Nationality { get; set; }
        public string? Country { get; set; }
        public string? Province { get; set; }
        public string? City { get; set; }
        public string? District { get; set; }
        public string? BirthCity { get; set; }
        public string? WorkCity { get; set; }
        public string? Address { get; set; }
        public string? WorkEmail { get; set; }
        public string? PersonalEmail { get; set; }
        public string? HomePhone { get; set; }
        public string? MobilePhone { get; set; }
        public string? OfficePhone { get; set; }
        public string? OfficeExtension { get; set; }
        public string? EmergencyContactName { get; set; }
        public string? EmergencyContactPhone { get; set; }
        public string? OfficeNumber { get; set; }
        /// <summary>
        /// Photo holds the image bytes directly, while PhotoPath holds a path string; either can be
        /// null.
        /// </summary>
        public byte[]? Photo { get; set; }
        public string? PhotoPath { get; set; }
        public DateTime? FirstEntryDate { get; set; }
        public DateTime? LastEntryDate { get; set; }
        /// <summary>
        /// YearsOfService is a decimal, so it can hold part years.
        /// </summary>
        public decimal? YearsOfService { get; set; }
        public string? HRDepartment { get; set; }
        /// <summary>
        /// EntryDateInWords is a ready-made string, kept apart from the entry date values above.
        /// </summary>
        public string? EntryDateInWords { get; set; }
        public string? SupervisorName { get; set; }
        public string? SupervisorEmail { get; set; }
        public string? SupervisorIdentification { get; set; }
        public int? SupervisorId { get; set; }
        public string? IdentificationTypeName { get; set; }

        /// <summary>
        /// EmployeeOrganizations holds a single object despite the plural name, whereas bank
        /// accounts and studies are lists.
        /// </summary>
        public virtual EmployeeOrganizationDTO EmployeeOrganizations { get; set; }
        public virtual List<EmployeeBankAccountDTO>? EmployeeBankAccounts { get; set; }
        public virtual List<EmployeeStudiesDTO> EmployeeStudies { get; set; }
    }
}
