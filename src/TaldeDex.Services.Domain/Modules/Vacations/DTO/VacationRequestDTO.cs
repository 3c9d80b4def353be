/*
 * Carries a vacation request. The first block repeats every column property of VacationRequest
 * with the same name and type, and the last five members add display and result fields that have
 * no column there. Instances travel in VacationNotificationQueueItem next to the session user.
 */
using System;

namespace TaldeDex.Services.Domain.Modules.Vacations.DTO {
    /// <summary>
    /// DTO de solicitud de vacaciones
    /// </summary>
    public class VacationRequestDTO {
        public int Id { get; set; }
        public int EmployeeId { get; set; }
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue when not set, unlike the nullable StartDate
        /// and EndDate.
        /// </summary>
        public DateTime RequestDate { get; set; }
        public bool? IsPaid { get; set; }
        public string Observations { get; set; }
        public int? ResponsibleEmployeeId { get; set; }
        public bool? Status { get; set; }
        public bool? IsMassVacation { get; set; }
        /// <summary>
        /// As on the entity, the confirmation and authorization flags are strings while the other
        /// flags are bool?, so they are compared as text.
        /// </summary>
        public string IsConfirmed { get; set; }
        public string IsAuthorized { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? VacationDays { get; set; }
        public int? VacationPeriodId { get; set; }
        public bool? IsExtra { get; set; }
        public bool? IsMailSent { get; set; }
        public bool? IsVacation { get; set; }
        public bool? IsSeniority { get; set; }
        public string ConfirmationObservation { get; set; }
        public bool? IsConfirmationMailSent { get; set; }
        public int? ExtraPeriodId { get; set; }
        public string Period { get; set; }
        public decimal? ProvisionAmount { get; set; }
        public string Sequential { get; set; }
        public int? PaidDays { get; set; }
        public int? EnjoyedDays { get; set; }
        public string AuditUser { get; set; }
        public DateTime? AuditDate { get; set; }
        public int? PaymentPeriodId { get; set; }
        public int? FiscalPeriodId { get; set; }
        public DateTime? AuthorizationDate { get; set; }
        public DateTime? ConfirmationDate { get; set; }
        public string ConfirmationUser { get; set; }

        /// <summary>
        /// From here on, the fields exist only on this type and match no VacationRequest property.
        /// </summary>
        public string ResultCreateMasive { get; set; }

        public string EmployeeName { get; set; }

        public string EmployeeIdentification { get; set; }

        public string SupervisorName { get; set; }

        public string SupervisorIdentification { get; set; }
    }
}
