using TaldeDex.Services.Domain.Modules.Employees.DTO;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Employees.Interfaces
{
    /// <summary>
    /// Acceso a los familiares de los funcionarios (tabla Familiar).
    /// </summary>
    public interface IEmployeeFamilyRepository
    {
        Task<EmployeeFamilyDTO> GetByIdAsync(int id);
        Task<IEnumerable<EmployeeFamilyDTO>> GetByEmployeeIdAsync(int employeeId);
        Task<EmployeeFamilyDTO> CreateAsync(EmployeeFamilyDTO employeeFamilyDTO);
        Task<bool> UpdateAsync(EmployeeFamilyDTO employeeFamilyDTO);
        Task<bool> DeleteAsync(int id);
    }
}
