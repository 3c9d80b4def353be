/*
 * Looks up an employee's vacation periods by identification number and wraps the result in a
 * BaseResponse. A null or empty result becomes NOT_FOUND through the error handler. Repository
 * exceptions are logged and returned as INTERNAL_SERVER_ERROR, not thrown.
 */
using TaldeDex.Services.Application.V1.Modules.Vacations.Interface;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces;

namespace TaldeDex.Services.Application.V1.Modules.Vacations.Services
{
    public class VacationService : IVacationService
    {
        private readonly IVacationRepository _vacationRepository;
        private readonly ILoggingService _loggingService;
        private readonly IErrorHandlerService _errorHandlerService;

        /// <summary>
        /// All three dependencies are required; a null one throws ArgumentNullException at
        /// construction.
        /// </summary>
        public VacationService(IVacationRepository vacationRepository, ILoggingService loggingService, IErrorHandlerService errorHandlerService)
        {
            _vacationRepository = vacationRepository ?? throw new ArgumentNullException(nameof(vacationRepository));
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
            _errorHandlerService = errorHandlerService ?? throw new ArgumentNullException(nameof(errorHandlerService));
        }

        /// <summary>
        /// Obtiene los periodos de vacaciones por el input
        /// y valida la existencia de datos.
        /// </summary>
        /// <param name="identificationNumber">La identificación del empleado</param>
        public async Task<BaseResponse<IEnumerable<VacationPeriodDTO>>> GetVacationPeriodsAsync(string identificationNumber)
        {
            try
            {
                var vacationPeriods = await _vacationRepository.GetVacationPeriodsAsync(identificationNumber);
                // A null and an empty sequence are treated the same, so callers never get a
                // successful response with no periods. Any() enumerates the sequence once before
                // it is returned as Data.
                if (vacationPeriods == null || !vacationPeriods.Any()) { return _errorHandlerService.HandleErrorResponse<IEnumerable<VacationPeriodDTO>>("NOT_FOUND", $"ERR006: No records found."); }
                return new BaseResponse<IEnumerable<VacationPeriodDTO>>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = $"INF005: Record retrieved successfully with ID {identificationNumber}.",
                    Data = vacationPeriods
                };
            }
            catch (Exception ex)
            {
                // The exception is logged in full, but the caller only receives the generic ERR007
                // code and message.
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<IEnumerable<VacationPeriodDTO>>("INTERNAL_SERVER_ERROR", "ERR007: Execute service Error.");
            }
        }

    }
}
