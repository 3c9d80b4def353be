/*
 * Maps the Feriado table of holidays. The database generates CodigoFeriado as Id, and every other
 * column may be null. The date range sits in StartDate and EndDate and is tied by codes to a
 * month, fiscal period, holiday type and canton.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TaldeDex.Services.Domain.Modules.Vacations.Entities {
    /// <summary>
    /// Maestro de días feriados
    /// </summary>
    [Table("Feriado")]
    public class Holiday {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("CodigoFeriado")]
        public int Id { get; set; }

        [Column("idMes")]
        public int? MonthId { get; set; }

        [Column("CodigoPeriodoFiscal")]
        public int? FiscalPeriodId { get; set; }

        [Column("FechaDesdeFeriado")]
        public DateTime? StartDate { get; set; }

        [Column("FechaHastaFeriado")]
        public DateTime? EndDate { get; set; }

        [Column("CodigoTipoFeriado")]
        public int? HolidayTypeId { get; set; }

        /// <summary>
        /// Limited to 500 characters under data-annotation validation.
        /// </summary>
        [Column("Descripcion")]
        [StringLength(500)]
        public string Description { get; set; }

        [Column("CodigoCanton")]
        public int? CantonId { get; set; }
    }
}
