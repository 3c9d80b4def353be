/*
 * Holds a flattened employee profile with no behavior: identity, personal data, location, contact,
 * photo, employment dates and supervisor. Its properties match EmployeeInfo by name and type, one
 * for one, so values copy across member by member. Every property except EmployeeId is nullable,
 * so any section may arrive empty. The name here is PreferredName, unlike PreferredFullName on
 * BaseEmployeeDTO, so the two types do not share that member.
 */
namespace TaldeDex.Services.Domain.V1.Modules.Employees.DTO
{
    public class EmployeeInfoDTO
    {
        // ==========================================
        // IDENTIFICACIÓN PRINCIPAL - CAMPOS BÁSICOS
        // ==========================================
        
        public int EmployeeId { get; set; }
        
        /// <summary>
        /// Numeric code for the kind of identification, kept separate from IdentificationNumber.
        /// </summary>
        public int? IdentificationTypeCode { get; set; }
        
        /// <summary>
        /// Held as text, so characters such as leading zeros survive exactly as supplied.
        /// </summary>
        public string? IdentificationNumber { get; set; }

        public string? SocialSecurityCode { get; set; }

        // ==========================================
        // DATOS PERSONALES
        // ==========================================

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

        // ==========================================
        // UBICACIÓN
        // ==========================================

        public string? Country { get; set; }
        
        public string? Province { get; set; }
        
        public string? City { get; set; }
        
        public string? District { get; set; }
        
        public string? BirthCity { get; set; }
        
        public string? WorkCity { get; set; }
        
        public string? Address { get; set; }

        // ==========================================
        // CONTACTO
        // ==========================================

        public string? WorkEmail { get; set; }
        
        public string? PersonalEmail { get; set; }
        
        public string? HomePhone { get; set; }
        
        public string? MobilePhone { get; set; }
        
        public string? OfficePhone { get; set; }
        
        public string? OfficeExtension { get; set; }
        
        public string? EmergencyContactName { get; set; }
        
        public string? EmergencyContactPhone { get; set; }
        
        public string? OfficeNumber { get; set; }

        // ==========================================
        // FOTOGRAFÍA
        // ==========================================

        public byte[]? Photo { get; set; }
        
        /// <summary>
        /// Independent of Photo, so either, both or neither may be null; consumers should check
        /// each.
        /// </summary>
        public string? PhotoPath { get; set; }

        // ==========================================
        // EMPLEO Y ORGANIZACIÓN
        // ==========================================

        public DateTime? FirstEntryDate { get; set; }
        
        public DateTime? LastEntryDate { get; set; }
        
        /// <summary>
        /// Decimal so fractional service fits, e.g. 3.5 years; nothing in this class computes it
        /// from the entry dates.
        /// </summary>
        public decimal? YearsOfService { get; set; }
        
        public string? HRDepartment { get; set; }
        
        /// <summary>
        /// Text form of an entry date; nothing here keeps it in step with FirstEntryDate or
        /// LastEntryDate.
        /// </summary>
        public string? EntryDateInWords { get; set; }

        // ==========================================
        // SUPERVISOR
        // ==========================================

        public string? SupervisorName { get; set; }
        
        public string? SupervisorEmail { get; set; }
        
        public string? SupervisorIdentification { get; set; }
        
        /// <summary>
        /// Null means the profile carries no supervisor code, rather than defaulting to 0.
        /// </summary>
        public int? SupervisorId { get; set; }
    }
}
