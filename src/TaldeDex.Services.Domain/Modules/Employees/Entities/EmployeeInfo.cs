/*
 * Maps a single read of an employee's full profile from the database object named in the Table
 * attribute. It covers identity, personal data, location, contact, photo, entry dates, service
 * years, area and supervisor. Each property reads from the column its Column attribute names. The
 * mapping ignores the three NotMapped members, so code that loads this entity must fill the
 * organization, bank account and study parts itself from the entity types mapped for them.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Employees.Entities
{
    [Table("valmebex_balconv2GetFuncionario")]
    public class EmployeeInfo
    {
        /// <summary>
        /// EmployeeId is non-nullable and uses the same column name as BaseEmployee's key; no Key
        /// attribute is set in this class.
        /// </summary>
        [Column("CodigoFuncionario")]
        public int EmployeeId { get; set; }

        [Column("CodigoTipoIdentificacion")]
        public int? IdentificationTypeCode { get; set; }

        [Column("IdentificacionFuncionario")]
        public string? IdentificationNumber { get; set; }

        [Column("CodigoIESS")]
        public string? SocialSecurityCode { get; set; }

        [Column("NombreCompleto")]
        public string? FullName { get; set; }

        [Column("NombrePreferido")]
        public string? PreferredName { get; set; }

        [Column("FechaNacimientoFuncionario")]
        public DateTime? DateOfBirth { get; set; }

        [Column("EstadoCivilFuncionario")]
        public string? MaritalStatus { get; set; }

        /// <summary>
        /// Gender and GenderIdentity come from two different columns and hold text, unlike the
        /// numeric GenderId on family rows.
        /// </summary>
        [Column("Sexo")]
        public string? Gender { get; set; }

        [Column("Genero")]
        public string? GenderIdentity { get; set; }

        [Column("Etnia")]
        public string? Ethnicity { get; set; }

        [Column("Region")]
        public string? Region { get; set; }

        [Column("TipoSangre")]
        public string? BloodType { get; set; }

        [Column("Nacionalidad")]
        public string? Nationality { get; set; }

        [Column("Pais")]
        public string? Country { get; set; }

        [Column("Provincia")]
        public string? Province { get; set; }

        [Column("Canton")]
        public string? City { get; set; }

        [Column("Parroquia")]
        public string? District { get; set; }

        [Column("CiudadNacimiento")]
        public string? BirthCity { get; set; }

        [Column("CiudadTrabajo")]
        public string? WorkCity { get; set; }

        [Column("DireccionExactaFuncionario")]
        public string? Address { get; set; }

        [Column("CorreoElectronicoFuncionario")]
        public string? WorkEmail { get; set; }

        [Column("CorreoElectronicoFuncionarioPersonal")]
        public string? PersonalEmail { get; set; }

        [Column("TelefonoCasa")]
        public string? HomePhone { get; set; }

        [Column("TelefonoCelular")]
        public string? MobilePhone { get; set; }

        [Column("TelefonoOficina")]
        public string? OfficePhone { get; set; }

        [Column("TelefonoOficinaExtension")]
        public string? OfficeExtension { get; set; }

        [Column("ContactoEmergenciaNombre")]
        public string? EmergencyContactName { get; set; }

        [Column("ContactoEmergenciaTelefono")]
        public string? EmergencyContactPhone { get; set; }

        [Column("NumeroOficina")]
        public string? OfficeNumber { get; set; }

        /// <summary>
        /// Photo holds the image as raw bytes from its column, and PhotoPath holds a separate path
        /// text; either may be null.
        /// </summary>
        [Column("fotofuncionario")]
        public byte[]? Photo { get; set; }

        [Column("RutaFoto1")]
        public string? PhotoPath { get; set; }

        [Column("FechaPrimerIngreso")]
        public DateTime? FirstEntryDate { get; set; }

        [Column("FechaUltimoIngreso")]
        public DateTime? LastEntryDate { get; set; }

        /// <summary>
        /// YearsOfService comes as a decimal from its own column; this class does not compute it
        /// from the entry dates.
        /// </summary>
        [Column("AniosAntiguedad")]
        public decimal? YearsOfService { get; set; }

        [Column("AreaRRHH")]
        public string? HRDepartment { get; set; }

        [Column("FechaIngresoLetras")]
        public string? EntryDateInWords { get; set; }

        [Column("NombreSupervisor")]
        public string? SupervisorName { get; set; }

        [Column("EmailSupervisor")]
        public string? SupervisorEmail { get; set; }

        [Column("IdentificacionSupervisor")]
        public string? SupervisorIdentification { get; set; }

        /// <summary>
        /// SupervisorId, like the supervisor name, email and identification fields, is read as a
        /// column of this object, not through a navigation to another employee.
        /// </summary>
        [Column("CodigoSupervisor")]
        public int? SupervisorId { get; set; }

        [Column("NombreTipoIdentificacion")]
        public string? IdentificationTypeName { get; set; }

        /// <summary>
        /// EmployeeOrganizations is a single object, unlike the two lists below, and stays null
        /// until it is filled.
        /// </summary>
        [NotMapped]
        public virtual EmployeeOrganization? EmployeeOrganizations { get; set; }

        [NotMapped]
        public virtual List<EmployeeBankAccount>? EmployeeBankAccounts { get; set; }

        [NotMapped]
        public virtual List<EmployeeStudies>? EmployeeStudies { get; set; }
    }
}
