/*
 * Carries one vacation period balance per employee. Properties match VacationPeriod by name and
 * type, except that VacationPeriodId is absent. StartDate and EndDate stay as text, and earned,
 * additional, total and available days are decimal while UsedDays is int.
 */
namespace TaldeDex.Services.Domain.Modules.Vacations.DTO {
    public class VacationPeriodDTO {
        public int EmployeeId { get; set; }
        public string IdentificationNumber { get; set; }
        public string FullName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public decimal EarnedDays { get; set; }
        public decimal AdditionalDays { get; set; }
        public decimal TotalVacationDays { get; set; }
        public int UsedDays { get; set; }
        public decimal AvailableDays { get; set; }
        public string VacationPeriodName { get; set; }
        public int? Years { get; set; }
        public int? EffectiveTotalDays { get; set; }
        public int? HasWeekendDays { get; set; }
        public int? AnticipatedDays { get; set; }
    }
}
