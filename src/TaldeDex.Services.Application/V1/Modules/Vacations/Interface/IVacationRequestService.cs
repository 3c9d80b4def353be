using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;

namespace TaldeDex.Services.Application.V1.Modules.Vacations.Interface
{
    /// <summary>
    /// Vacation request contract, covering creation, the approval flow and notifications.
    /// </summary>
    public interface IVacationRequestService
    {
        /// <summary>
        /// Obtiene todas las solicitudes de vacaciones
        /// </summary>
        /// <returns></returns>
        Task<BaseResponse<IEnumerable<VacationRequestDTO>>> GetAllAsync();
        /// <summary>
        /// Obtiene una solicitud de vacaciones por su id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<BaseResponse<VacationRequestDTO>> GetByIdAsync(int id);
        /// <summary>
        /// Crea una solicitud de vacaciones
        /// </summary>
        /// <param name="vacationRequestDTO"></param>
        /// <param name="userInfoDTO"></param>
        /// <returns></returns>
        Task<BaseResponse<VacationRequestDTO>> CreateAsync(VacationRequestDTO vacationRequestDTO, SessionUserInfoDTO userInfoDTO);
        /// <summary>
        /// Actualiza una solicitud de vacaciones
        /// </summary>
        /// <param name="id"></param>
        /// <param name="vacationRequestDTO"></param>
        /// <returns></returns>
        Task<BaseResponse<VacationRequestDTO>> UpdateAsync(int id, VacationRequestDTO vacationRequestDTO);
        /// <summary>
        /// Elimina una solicitud de vacaciones
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<BaseResponse<bool>> DeleteAsync(int id);
        /// <summary>
        /// Actualiza el estado de las aprobación de la solicitud de vacaciones
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isConfirm"></param>
        /// <param name="observation"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        Task<BaseResponse<VacationRequestDTO>> UpdateIsConfirmedAsync(int id, string isConfirm, string observation, string user);
        /// <summary>
        /// Crea solicitudes masivas de vacaciones
        /// </summary>
        /// <param name="vacationMassiveDTOs"></param>
        /// <param name="userInfoDTO"></param>
        /// <returns></returns>
        Task<BaseResponse<IEnumerable<VacationRequestDTO>>> CreateMassiveAsync(IEnumerable<VacationMassiveDTO> vacationMassiveDTOs, SessionUserInfoDTO userInfoDTO);
        /// <summary>
        /// Crea una notificacion de solicitud de vacaciones
        /// </summary>
        /// <param name="userInfoDTO"></param>
        /// <param name="vacationRequestDTO"></param>
        /// <param name="IsResolveApproval"></param>
        /// <returns></returns>
        Task<bool> CreateRequestNotification(SessionUserInfoDTO userInfoDTO, VacationRequestDTO vacationRequestDTO, bool IsResolveApproval = false);
        /// <summary>
        /// Obtiene las solicitudes de vacaciones por el id del responsable
        /// </summary>
        /// <param name="responsibleId"></param>
        /// <param name="IsConfirmed"></param>
        /// <returns></returns>
        Task<BaseResponse<IEnumerable<VacationRequestDTO>>> GetByResponsibleAsync(int responsibleId, string IsConfirmed);
        /// <summary>
        /// Obtiene las solicitudes de vacaciones por el id del empleado
        /// </summary>
        /// <param name="employeeId"></param>
        /// <param name="IsConfirmed"></param>
        /// <returns></returns>
        Task<BaseResponse<IEnumerable<VacationRequestDTO>>> GetByEmployeeAsync(int employeeId, string IsConfirmed);
    }
}
