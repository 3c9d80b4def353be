using TaldeDex.Services.Application.Modules.General.Interface;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Shared.DTO;
using TaldeDex.Services.Infrastructure.Persistence.V1.General.Interfaces;

namespace TaldeDex.Services.Application.Modules.General.Services
{
    /// <summary>
    /// Exposes general lookups as BaseResponse. Repository exceptions are logged and returned as
    /// INTERNAL_SERVER_ERROR instead of being thrown.
    /// </summary>
    public class GeneralService : IGeneralService
    {
        private readonly IGeneralRepository _repository;
        private readonly ILoggingService _logger;
        private readonly IErrorHandlerService _errorHandler;

        public GeneralService(IGeneralRepository repository, ILoggingService logger, IErrorHandlerService errorHandler)
        {
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        }

        public async Task<BaseResponse<IEnumerable<ConfigurationSettingDTO>>> GetConfigurationSettingsAsync()
        {
            try
            {
                var data = await _repository.GetConfigurationSettingsAsync();
                // A null or empty settings list becomes NOT_FOUND. Callers get an error instead of
                // a successful empty list when nothing is configured.
                if (data == null || !data.Any())
                {
                    return _errorHandler.HandleErrorResponse<IEnumerable<ConfigurationSettingDTO>>(MessageCode.NOT_FOUND, "ERR006: No records found.");
                }
                return new BaseResponse<IEnumerable<ConfigurationSettingDTO>>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = "INF006: Records listed successfully.",
                    Data = data
                };
            }
            catch (Exception ex)
            {
                // The exception is logged with its detail, while the caller receives only the
                // generic ERR007 response.
                _logger.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandler.HandleErrorResponse<IEnumerable<ConfigurationSettingDTO>>(MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }
    }
}
