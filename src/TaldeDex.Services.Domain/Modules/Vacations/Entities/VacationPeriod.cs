/*
 * Maps each row of the gmas_balconv2GetPeriodoVacacionFuncionario result: one vacation period of
 * an employee with its earned, additional, total, used and available days. No property carries a
 * Key attribute, and each property is bound to its Spanish column by name.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Vacations.Entities {
    /// <summary>
    /// Resultado de la consulta de períodos de vacaciones
    /// </summary>
    [Table("gmas_balconv2GetPeriodoVacacionFuncionario")]
    public class VacationPeriod {
        [Column("CodigoFuncionario")]
        public int EmployeeId { get; set; }

        [Column("IdentificacionFuncionario")]
        public string IdentificationNumber { get; set; }

        [Column("NombreCompleto")]
        public string FullName { get; set; }

        /// <summary>
        /// Desde and Hasta arrive as text, so any date comparison needs a parse first.
        /// </summary>
        [Column("Desde")]
        public string StartDate { get; set; }

        [Column("Hasta")]
        public string EndDate { get; set; }

        [Column("DiasGanados")]
        public decimal EarnedDays { get; set; }

        [Column("DiasGanadosAntiguedad")]
        public decimal AdditionalDays { get; set; }

        [Column("TotalDiasVacacion")]
        public decimal TotalVacationDays { get; set; }

        /// <summary>
        /// Holds whole days, while EarnedDays, AdditionalDays, TotalVacationDays and AvailableDays
        /// are decimal and can hold fractions such as 7.5.
        /// </summary>
        [Column("DiasTomados")]
        public int UsedDays { get; set; }

        [Column("DiasDisponibles")]
        public decimal AvailableDays { get; set; }

        [Column("PeriodoVacacion")]
        public string VacationPeriodName { get; set; }

        [Column("CodigoPeriodoVacacionesFuncionario")]
        public int VacationPeriodId { get; set; }

        [Column("Anios")]
        public int? Years { get; set; }

        [Column("TotalDiasEfectivos")]
        public int? EffectiveTotalDays { get; set; }

        [Column("TieneFinSemana")]
        public int? HasWeekendDays { get; set; }

        [Column("DiasAnticipados")]
        public int? AnticipatedDays { get; set; }
    }
}
