/*
 * Carries one row of a mass vacation load. Dates, day count, employee identification and the
 * notification choice are required members that every object initializer must set, while the
 * numeric ids may stay null.
 */
using System;

namespace TaldeDex.Services.Domain.Modules.Vacations.DTO {
    /// <summary>
    /// DTO para vacaciones masivas
    /// </summary>
    public class VacationMassiveDTO {
        public int? Id { get; set; }
        public int? EmployeeId { get; set; }
        public int? ResponsibleEmployeeId { get; set; }
        public required DateTime StartDate { get; set; }
        public required DateTime EndDate { get; set; }
        public required int VacationDays { get; set; }
        public required string EmployeeIdentification { get; set; }
        public required bool SendNotification { get; set; }
    }
}
