using AutoMapper;
using Microsoft.EntityFrameworkCore;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Shared.DTO;
using TaldeDex.Services.Infrastructure.Persistence.Context;
using TaldeDex.Services.Infrastructure.Persistence.V1.General.Interfaces;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.General.Repository
{
    /// <summary>
    /// Repositorio de las configuraciones generales del sistema.
    /// </summary>
    public class GeneralRepository : IGeneralRepository
    {
        private readonly NominaDBContext _context;
        private readonly IMapper _mapper;
        private readonly ILoggingService _loggingService;

        public GeneralRepository(NominaDBContext context, IMapper mapper, ILoggingService loggingService)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
        }

        /// <summary>
        /// Obtiene las configuraciones activas; ante un error retorna una lista vacía.
        /// </summary>
        public async Task<IEnumerable<ConfigurationSettingDTO>> GetConfigurationSettingsAsync()
        {
            try
            {
                var settings = await _context.ConfigurationSetting.AsNoTracking()
                    .Where(x => x.IsActive == true)
                    .ToListAsync();
                return _mapper.Map<IEnumerable<ConfigurationSettingDTO>>(settings);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al obtener las configuraciones.");
                return new List<ConfigurationSettingDTO>();
            }
        }
    }
}
