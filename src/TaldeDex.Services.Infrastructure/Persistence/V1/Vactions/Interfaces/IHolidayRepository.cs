/*
 * Contract for holiday storage: fetch, create, update and delete one holiday by id, plus a listing
 * limited to the current year; update and delete return a bool.
 */
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces
{
    public interface IHolidayRepository
    {
        Task<HolidayDTO> GetByIdAsync(int id);
        Task<HolidayDTO> CreateAsync(HolidayDTO holidayDTO);
        Task<bool> UpdateAsync(HolidayDTO holidayDTO);
        Task<bool> DeleteAsync(int id);
        /// <summary>
        /// Only holidays for the current year are returned.
        /// </summary>
        Task<IEnumerable<HolidayDTO>> GetAllByCurrentYearAsync();
    }
}
