/*
 * Declares asynchronous employee data access: lookup by numeric id or identification number,
 * listing all employees, fetching extended info, and checking and updating first-access state and
 * password, plus settable Message and StatusCode strings.
 */
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Employees.Interfaces
{
    public interface IEmployeeRepository
    {
        string Message { get; set; }
        string StatusCode { get; set; }
        Task<EmployeeDTO> GetByIdAsync(int id);
        Task<EmployeeInfoDTO> GetEmployeeInfoAsync(string identificationNumber);

        Task<IEnumerable<EmployeeDTO>> GetAllAsync();

        Task<bool?> ValidateIsFirstAccessAsync(string identification);

        Task<EmployeeDTO> GetByIdentificationAsync(string identification);

        Task<EmployeeDTO> UpdateFirstAccessPassword(int id, bool isFirstAccess, string password);

    }
}
