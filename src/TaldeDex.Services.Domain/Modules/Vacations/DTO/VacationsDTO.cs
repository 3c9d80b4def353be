using System;
using System.Collections.Generic;

namespace TaldeDex.Services.Domain.Modules.Vacations.DTO {
    /// <summary>
    /// DTO para aprobar/rechazar solicitud de vacaciones
    /// </summary>
    public class ApproveRequestVacationDTO {
        /// <summary>
        /// The approval by mailed link reads both tokens and the credential key; the massive
        /// approval sends only Ids, Action and Observation.
        /// </summary>
        public string TokenToApprove { get; set; }
        public string TokenToDeny { get; set; }
        public string CredentialKey { get; set; }
        public string Observation { get; set; }
        /// <summary>
        /// Ids has no initializer. Check it for null before iterating.
        /// </summary>
        public List<int> Ids { get; set; }
        /// <summary>
        /// Nullable, so a payload may arrive with no action chosen.
        /// </summary>
        public ActionToApprove? Action { get; set; }
    }

    /// <summary>
    /// DTO para notificación de vacaciones
    /// </summary>
    public class VacationNotificationEmailDTO {
        public int EmployeeId { get; set; }
        /// <summary>
        /// These required strings must be given when the object is created. The numeric and
        /// nullable fields default to 0 or null.
        /// </summary>
        public required string EmployeeName { get; set; }
        public required string StartDateFormat { get; set; }
        public required string EndDateFormat { get; set; }
        public required string ApprovalName { get; set; }
        public required string EmployeeEmail { get; set; }
        public required string AuditUser { get; set; }
        public int RequestDays { get; set; }
        public int RequestId { get; set; }
        /// <summary>
        /// Available days is a decimal, matching VacationPeriod.AvailableDays.
        /// </summary>
        public decimal? AvailableDays { get; set; }
        public int? AnticipatedDays { get; set; }
        public int? ApprovalId { get; set; }
        public string ApprovalResponse { get; set; }
        public bool? IsApprove { get; set; }
        public string TokenSing { get; set; }
        public string UrlRedirect { get; set; }
        public string UrlApproval { get; set; }
        public string UrlReject { get; set; }
        public string Observation { get; set; }
        /// <summary>
        /// Newtonsoft.Json keeps the lowercase name "detail" unless a naming policy changes it. Not
        /// initialized, so it may be null.
        /// </summary>
        public List<DetailVacationNotificationEmailDTO> detail { get; set; }
    }

    /// <summary>
    /// DTO para detalle de vacaciones en notificación
    /// </summary>
    public class DetailVacationNotificationEmailDTO {
        public required string StartDateFormat { get; set; }
        public required string EndDateFormat { get; set; }
        /// <summary>
        /// Every day count is decimal here, including UsedDays, which is an int on VacationPeriod.
        /// </summary>
        public decimal DaysEarned { get; set; }
        public decimal DaysEarnedBySeniority { get; set; }
        public decimal AvailableDays { get; set; }
        public decimal TotalVacationDays { get; set; }
        public decimal UsedDays { get; set; }
        public string PeriodName { get; set; }
    }

    /// <summary>
    /// Item para cola de notificaciones
    /// </summary>
    public class VacationNotificationQueueItem {
        /// <summary>
        /// Security.DTO resolves relative to the enclosing namespaces, to
        /// TaldeDex.Services.Domain.Modules.Security.DTO.
        /// </summary>
        public Security.DTO.SessionUserInfoDTO User { get; set; }
        public VacationRequestDTO VacationRequest { get; set; }
    }
}
