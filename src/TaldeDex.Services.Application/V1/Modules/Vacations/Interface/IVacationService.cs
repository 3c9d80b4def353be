using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;

namespace TaldeDex.Services.Application.V1.Modules.Vacations.Interface
{
    /// <summary>
    /// Vacation period queries keyed by the employee's identification number.
    /// </summary>
    public interface IVacationService
    {
        /// <summary>
        /// Obtiene una lista de periodos de vacaciones por numero de identificación 
        /// </summary>
        /// <param name="identificationNumber"></param>
        /// <returns></returns>
        Task<BaseResponse<IEnumerable<VacationPeriodDTO>>> GetVacationPeriodsAsync(string identificationNumber);
    }
}
