using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces
{


    /// <summary>
    /// Read-only access to the computed vacation periods, which map to a keyless entity in the
    /// context.
    /// </summary>
    public interface IVacationRepository
    {
        /// <summary>
        /// Informa los periodos de vacaciones de un empleado articulo 189 y 190 código de trabajo.
        /// </summary>
        /// <param name="identificationNumber"></param>
        /// <returns></returns>
        Task<IEnumerable<VacationPeriodDTO>> GetVacationPeriodsAsync(string identificationNumber);
    }
}
