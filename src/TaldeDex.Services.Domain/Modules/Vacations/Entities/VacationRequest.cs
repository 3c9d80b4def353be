/*
 * Maps the BoletaVacaciones table of vacation requests. Each property is bound to its Spanish
 * column, and Id is the key with no DatabaseGenerated attribute. Most fields are nullable, so a
 * row may leave its dates, period, payment and confirmation data empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Vacations.Entities {
    /// <summary>
    /// Solicitudes de vacaciones
    /// </summary>
    [Table("BoletaVacaciones")]
    public class VacationRequest {
        [Key]
        [Column("IdBoletaVacaciones")]
        public int Id { get; set; }

        [Column("CodigoFuncionario")]
        public int EmployeeId { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value reads DateTime.MinValue.
        /// </summary>
        [Column("FechaBoletaVacaciones")]
        public DateTime RequestDate { get; set; }

        [Column("EsPagadaBoletaVacaciones")]
        public bool? IsPaid { get; set; }

        [Column("ObservacionesBoletaVacaciones")]
        public string Observations { get; set; }

        [Column("CodigoFuncionarioResponsable")]
        public int? ResponsibleEmployeeId { get; set; }

        [Column("EstadoBoletaVacaciones")]
        public bool? Status { get; set; }

        [Column("EsVacacionMasiva")]
        public bool? IsMassVacation { get; set; }

        /// <summary>
        /// Confirmation and authorization are stored as text rather than bool?, so code reading
        /// them compares strings, and null and an empty string are different values.
        /// </summary>
        [Column("EsConfirmadaBoletaVacaciones")]
        public string IsConfirmed { get; set; }

        [Column("EsAutorizadaBoletaVacacion")]
        public string IsAuthorized { get; set; }

        [Column("FechaInicioVacacion")]
        public DateTime? StartDate { get; set; }

        [Column("FechaFinVacacion")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Holds a whole number of days. VacationMassiveDTO.VacationDays is its non-nullable int
        /// counterpart.
        /// </summary>
        [Column("CantidadDiasVacacion")]
        public int? VacationDays { get; set; }

        [Column("CodigoPeriodoVacacionesFuncionario")]
        public int? VacationPeriodId { get; set; }

        [Column("EsExtra")]
        public bool? IsExtra { get; set; }

        [Column("EsEnviadoMail")]
        public bool? IsMailSent { get; set; }

        [Column("EsVacacion")]
        public bool? IsVacation { get; set; }

        [Column("EsAntiguedad")]
        public bool? IsSeniority { get; set; }

        [Column("ObservacionConfirmacion")]
        public string ConfirmationObservation { get; set; }

        [Column("EsEnviadoMailConfirmacion")]
        public bool? IsConfirmationMailSent { get; set; }

        [Column("CodigoPeriodoExtra")]
        public int? ExtraPeriodId { get; set; }

        [Column("Periodo")]
        public string Period { get; set; }

        /// <summary>
        /// Uses decimal? so an amount keeps decimal precision and a request with no provision can
        /// hold null instead of 0.
        /// </summary>
        [Column("MontoProvision")]
        public decimal? ProvisionAmount { get; set; }

        [Column("Secuencial")]
        public string Sequential { get; set; }

        /// <summary>
        /// PaidDays and EnjoyedDays are separate nullable counts, so null stays distinct from 0 for
        /// each.
        /// </summary>
        [Column("DiasPagados")]
        public int? PaidDays { get; set; }

        [Column("DiasGozados")]
        public int? EnjoyedDays { get; set; }

        /// <summary>
        /// The audit user and date are plain columns, and nothing in this class fills them
        /// automatically.
        /// </summary>
        [Column("UsuarioAuditoria")]
        public string AuditUser { get; set; }

        [Column("FechaAuditoria")]
        public DateTime? AuditDate { get; set; }

        [Column("CodigoPeriodoPago")]
        public int? PaymentPeriodId { get; set; }

        [Column("CodigoPeriodoFiscal")]
        public int? FiscalPeriodId { get; set; }

        [Column("FechaAutorizacion")]
        public DateTime? AuthorizationDate { get; set; }

        /// <summary>
        /// These are separate columns from IsConfirmed, so setting one of them does not set the
        /// others.
        /// </summary>
        [Column("FechaConfirmacion")]
        public DateTime? ConfirmationDate { get; set; }

        [Column("UsuarioConfirmacion")]
        public string ConfirmationUser { get; set; }
    }
}
