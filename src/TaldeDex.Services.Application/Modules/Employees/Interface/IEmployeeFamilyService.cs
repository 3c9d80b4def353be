/*
 * Declares the operations on an employee's family members: reading one record or all records of
 * one employee, then creating, updating and deleting records.
 */
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Employees.DTO;

namespace TaldeDex.Services.Application.Modules.Employees.Interface
{
    /// <summary>
    /// Familiares de los funcionarios; cada resultado viene envuelto en un BaseResponse.
    /// </summary>
    public interface IEmployeeFamilyService
    {
        Task<BaseResponse<EmployeeFamilyDTO>> GetByIdAsync(int id);
        /// <summary>
        /// The argument is the employee's id, not the id of a family member.
        /// </summary>
        Task<BaseResponse<IEnumerable<EmployeeFamilyDTO>>> GetFamilyByEmployeeIdAsync(int employeeId);
        Task<BaseResponse<EmployeeFamilyDTO>> CreateAsync(EmployeeFamilyDTO dto);
        /// <summary>
        /// The record to update is identified by the Id carried inside the DTO.
        /// </summary>
        Task<BaseResponse<bool>> UpdateAsync(EmployeeFamilyDTO dto);
        Task<BaseResponse<bool>> DeleteAsync(int id);
    }
}
