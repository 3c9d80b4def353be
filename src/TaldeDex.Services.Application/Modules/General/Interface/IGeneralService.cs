using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Shared.DTO;

namespace TaldeDex.Services.Application.Modules.General.Interface
{
    /// <summary>
    /// Datos generales del sistema.
    /// </summary>
    public interface IGeneralService
    {
        /// <summary>
        /// Obtiene las configuraciones activas del sistema.
        /// </summary>
        Task<BaseResponse<IEnumerable<ConfigurationSettingDTO>>> GetConfigurationSettingsAsync();
    }
}
