/*
 * Declares holiday operations: listing the current year's holidays, fetching one by id, creating,
 * updating and deleting, with update and delete answering a bool.
 */
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;

namespace TaldeDex.Services.Application.V1.Modules.Vacations.Interface
{
    public interface IHolidayService
    {
        Task<BaseResponse<IEnumerable<HolidayDTO>>> GetAllByCurrentYearAsync();
        Task<BaseResponse<HolidayDTO>> GetByIdAsync(int id);
        Task<BaseResponse<HolidayDTO>> CreateAsync(HolidayDTO dto);
        Task<BaseResponse<bool>> UpdateAsync(HolidayDTO dto);
        Task<BaseResponse<bool>> DeleteAsync(int id);
    }
}
