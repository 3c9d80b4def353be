/*
 * Declares employee lookups by identification, a first-access check and a first-access password
 * update, each answering inside a BaseResponse wrapper.
 */
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using System.Threading.Tasks;

namespace TaldeDex.Services.Application.V1.Modules.Employees.Interface
{
    public interface IEmployeeService
    {
        Task<BaseResponse<EmployeeInfoDTO>> GetEmployeeInfoAsync(string identificationNumber);
        Task<BaseResponse<bool>> ValidateIsFirstAccess(string identificationNumber);
        Task<BaseResponse<EmployeeDTO>> GetEmployeeByIdentificationAsync(string identification);
        /// <summary>
        /// Returns the updated employee rather than a bool.
        /// </summary>
        Task<BaseResponse<EmployeeDTO>> UpdateFirstAccessPasswordAsync(string identification, bool isFirstAccess, string newPassword);
    }
}
