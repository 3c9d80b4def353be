/*
 * Carries a holiday row without persistence attributes. Properties match Holiday by name and type,
 * and all but Id are nullable, so a partial row fits.
 */
using System;

namespace TaldeDex.Services.Domain.Modules.Vacations.DTO {
    /// <summary>
    /// DTO para días feriados
    /// </summary>
    public class HolidayDTO {
        public int Id { get; set; }
        public int? MonthId { get; set; }
        public int? FiscalPeriodId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? HolidayTypeId { get; set; }
        public string Description { get; set; }
        public int? CantonId { get; set; }
    }
}
