/*
 * Maps the full employee profile, from identity to supervisor, onto the table name
 * gmas_balconv2GetFuncionario through data-annotation attributes. Every property is bound to an
 * explicitly named column. Its properties match EmployeeInfoDTO by name and type, so the two copy
 * member for member. Several columns reuse the names mapped by BaseEmployee, such as
 * CodigoFuncionario, IdentificacionFuncionario and CorreoElectronicoFuncionario. Both types
 * therefore read the same-named columns under different property names, for example EmployeeId
 * here against Id there.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.V1.Modules.Employees.Entities
{
    [Table("gmas_balconv2GetFuncionario")]
    public class EmployeeInfo
    {
        // ==========================================
        // IDENTIFICACIÓN PRINCIPAL
        // ==========================================
                
        [Column("CodigoFuncionario")]
        public int EmployeeId { get; set; }
        
        /// <summary>
        /// An int code kept apart from IdentificationNumber, which reads IdentificacionFuncionario,
        /// the same column BaseEmployee.Identification uses.
        /// </summary>
        [Column("CodigoTipoIdentificacion")]
        public int? IdentificationTypeCode { get; set; }
        
        [Column("IdentificacionFuncionario")]
        public string? IdentificationNumber { get; set; }

        [Column("CodigoIESS")]
        public string? SocialSecurityCode { get; set; }

        // ==========================================
        // DATOS PERSONALES
        // ==========================================

        [Column("NombreCompleto")]
        public string? FullName { get; set; }
        
        /// <summary>
        /// Column NombrePreferido differs from the NombrePreferidoCompleto column that
        /// BaseEmployee.PreferredFullName reads, so these are separate mappings.
        /// </summary>
        [Column("NombrePreferido")]
        public string? PreferredName { get; set; }
        
        [Column("FechaNacimientoFuncionario")]
        public DateTime? DateOfBirth { get; set; }
        
        [Column("EstadoCivilFuncionario")]
        public string? MaritalStatus { get; set; }
        
        /// <summary>
        /// Gender reads Sexo while GenderIdentity reads Genero; keep this pairing intact when
        /// renaming either side.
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

        // ==========================================
        // UBICACIÓN
        // ==========================================

        [Column("Pais")]
        public string? Country { get; set; }
        
        [Column("Provincia")]
        public string? Province { get; set; }
        
        /// <summary>
        /// City reads Canton and District reads Parroquia, so property names do not echo the
        /// schema; trace data by the column string.
        /// </summary>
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

        // ==========================================
        // CONTACTO
        // ==========================================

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

        // ==========================================
        // FOTOGRAFÍA
        // ==========================================

        [Column("fotofuncionario")]
        public byte[]? Photo { get; set; }
        
        /// <summary>
        /// Read independently of the Photo bytes, so either, both or neither may be null.
        /// </summary>
        [Column("RutaFoto1")]
        public string? PhotoPath { get; set; }

        // ==========================================
        // EMPLEO Y ORGANIZACIÓN
        // ==========================================

        [Column("FechaPrimerIngreso")]
        public DateTime? FirstEntryDate { get; set; }
        
        [Column("FechaUltimoIngreso")]
        public DateTime? LastEntryDate { get; set; }
        
        /// <summary>
        /// Decimal so fractional service fits, e.g. 3.5 years; the value comes from the column, not
        /// computed here.
        /// </summary>
        [Column("AniosAntiguedad")]
        public decimal? YearsOfService { get; set; }
        
        [Column("AreaRRHH")]
        public string? HRDepartment { get; set; }
        
        /// <summary>
        /// Text supplied by the column; nothing here keeps it consistent with FirstEntryDate or
        /// LastEntryDate.
        /// </summary>
        [Column("FechaIngresoLetras")]
        public string? EntryDateInWords { get; set; }

        // ==========================================
        // SUPERVISOR
        // ==========================================

        [Column("NombreSupervisor")]
        public string? SupervisorName { get; set; }
        
        [Column("EmailSupervisor")]
        public string? SupervisorEmail { get; set; }
        
        [Column("IdentificacionSupervisor")]
        public string? SupervisorIdentification { get; set; }
        
        /// <summary>
        /// Nullable, so a row without a supervisor code maps to null rather than 0.
        /// </summary>
        [Column("CodigoSupervisor")]
        public int? SupervisorId { get; set; }
    }
}
