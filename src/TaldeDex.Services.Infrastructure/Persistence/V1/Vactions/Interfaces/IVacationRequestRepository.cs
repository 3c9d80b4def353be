/*
 * Declares asynchronous data access for vacation requests: create, read, update and delete by id,
 * bulk creation, and confirmation updates that take an observation and a user. It also covers
 * queries by responsible person or by employee filtered by confirmation status, vacation period
 * lookup by identification number, pending-day totals, and an advance slip insert keyed by id.
 * Message and StatusCode are settable strings on the repository.
 */
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces
{
    public interface IVacationRequestRepository
    {
        string Message { get; set; }
        string StatusCode { get; set; }
        Task<IEnumerable<VacationRequestDTO>> GetAllAsync();
        Task<VacationRequestDTO> GetByIdAsync(int id);
        Task<VacationRequestDTO> CreateAsync(VacationRequestDTO vacationRequestDTO);
        Task<VacationRequestDTO> UpdateAsync(int id, VacationRequestDTO vacationRequestDTO);
        Task<bool> DeleteAsync(int id);
        Task<IEnumerable<VacationPeriodDTO>> GetVacationPeriodsAsync(string identificationNumber);

        Task<VacationRequestDTO> UpdateIsConfirmAsync(int id, string isConfirm, string observation, string user);


        Task<IEnumerable<VacationRequestDTO>> CreateRangeAsync(IEnumerable<VacationRequestDTO> vacationRequests);


        Task<IEnumerable<VacationRequestDTO>> GetByResponsibleAsync(int responsibleId, string IsConfirmed);

        Task<int> GetTotalDaysPendingAsync(int employeeId, int vacationRequestId);
        Task<IEnumerable<VacationRequestDTO>> GetByEmployeeAsync(int employeeId, string IsConfirmed);

        Task<bool> InsertAdvanceVacationSlipAsync(int id);

    }
}
