using TaldeDex.Services.Domain.Modules.Shared.DTO;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.General.Interfaces
{
    /// <summary>
    /// Acceso a las configuraciones generales (tabla Configuraciones).
    /// </summary>
    public interface IGeneralRepository
    {
        /// <summary>
        /// Solo las configuraciones activas.
        /// </summary>
        Task<IEnumerable<ConfigurationSettingDTO>> GetConfigurationSettingsAsync();
    }
}
