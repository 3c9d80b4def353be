/*
 * Exposes holiday records from a repository as uniform BaseResponse results. Each public method
 * awaits one repository call. A null or false result becomes a NOT_FOUND response built by the
 * error handler, and any other result is wrapped in a success response carrying the data.
 * Exceptions thrown by the repository are logged and turned into an INTERNAL_SERVER_ERROR
 * response, so callers get a response object instead of an exception. All methods share the three
 * read-only injected dependencies.
 */
using TaldeDex.Services.Application.V1.Modules.Vacations.Interface;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces;
using TaldeDex.Services.Core.Domain;

namespace TaldeDex.Services.Application.V1.Modules.Vacations.Services
{
    public class HolidayService : IHolidayService
    {
        private readonly IHolidayRepository _repository;
        private readonly ILoggingService _logger;
        private readonly IErrorHandlerService _errorHandler;

        public HolidayService(
            IHolidayRepository repository,
            ILoggingService logger,
            IErrorHandlerService errorHandler)
        {
            // Null dependencies are rejected here at construction, so the methods below can use
            // the fields without their own null checks.
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        }

        public async Task<BaseResponse<IEnumerable<HolidayDTO>>> GetAllByCurrentYearAsync()
        {
            try
            {
                var data = await _repository.GetAllByCurrentYearAsync();
                // Only a null result counts as not found. An empty sequence from the repository
                // passes this check and is returned as a success with no items.
                if (data == null)
                {
                    return _errorHandler.HandleErrorResponse<IEnumerable<HolidayDTO>>(
                        "NOT_FOUND",
                        "ERR006: No records found.".Replace("{0}", ""));
                }
                return new BaseResponse<IEnumerable<HolidayDTO>>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = "INF005: Record retrieved successfully with ID {0}.".Replace("{0}", ""),
                    Data = data
                };
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the caller only receives the generic
                // ERR007 text.
                _logger.LogError(ex, "ERR007: Execute service Error.");

                // The error handler builds the failure response, so its shape and status flag are
                // decided there, not in this method.
                return _errorHandler.HandleErrorResponse<IEnumerable<HolidayDTO>>(
                    "INTERNAL_SERVER_ERROR",
                    "ERR007: Execute service Error.");
            }
        }

        public async Task<BaseResponse<HolidayDTO>> GetByIdAsync(int id)
        {
            try
            {
                var data = await _repository.GetByIdAsync(id);
                if (data == null)
                {
                    return _errorHandler.HandleErrorResponse<HolidayDTO>(
                        "NOT_FOUND",
                        "ERR006: No records found.".Replace("{0}", id.ToString()));
                }
                // The placeholder is filled with the requested id, so for id 7 the message reads
                // "INF005: Record retrieved successfully with ID 7."
                return new BaseResponse<HolidayDTO>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = "INF005: Record retrieved successfully with ID {0}.".Replace("{0}", id.ToString()),
                    Data = data
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ERR007: Execute service Error.");

                return _errorHandler.HandleErrorResponse<HolidayDTO>(
                    "INTERNAL_SERVER_ERROR",
                    "ERR007: Execute service Error.");
            }
        }

        public async Task<BaseResponse<HolidayDTO>> CreateAsync(HolidayDTO dto)
        {
            try
            {
                // The DTO returned by the repository, not the input dto, is placed in Data, so any
                // values the repository assigns on creation reach the caller.
                var holiday = await _repository.CreateAsync(dto);
                return new BaseResponse<HolidayDTO>
                {
                    Status = true,
                    StatusCode = "CREATED",
                    Message = "INF002: Record created successfully with ID {0}.",
                    Data = holiday
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ERR007: Execute service Error.");

                return _errorHandler.HandleErrorResponse<HolidayDTO>(
                    "INTERNAL_SERVER_ERROR",
                    "ERR007: Execute service Error.");
            }
        }

        public async Task<BaseResponse<bool>> UpdateAsync(HolidayDTO dto)
        {
            try
            {
                var updated = await _repository.UpdateAsync(dto);
                // The repository's boolean is the only signal used: false maps to NOT_FOUND and
                // true to SUCCESS with Data set to true.
                if (!updated)
                {
                    return _errorHandler.HandleErrorResponse<bool>(
                        "NOT_FOUND",
                        "ERR006: No records found.".Replace("{0}", dto.Id.ToString()));
                }
                return new BaseResponse<bool>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = "INF003: Record updated successfully with ID {0}.",
                    Data = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ERR007: Execute service Error.");

                return _errorHandler.HandleErrorResponse<bool>(
                    "INTERNAL_SERVER_ERROR",
                    "ERR007: Execute service Error.");
            }
        }

        public async Task<BaseResponse<bool>> DeleteAsync(int id)
        {
            try
            {
                var deleted = await _repository.DeleteAsync(id);
                // As in UpdateAsync, a false result from the repository is reported as NOT_FOUND
                // for the given id, and true as SUCCESS.
                if (!deleted)
                {
                    return _errorHandler.HandleErrorResponse<bool>(
                        "NOT_FOUND",
                        "ERR006: No records found.".Replace("{0}", id.ToString()));
                }
                return new BaseResponse<bool>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = "INF004: Record deleted successfully with ID {0}.",
                    Data = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ERR007: Execute service Error.");

                return _errorHandler.HandleErrorResponse<bool>(
                    "INTERNAL_SERVER_ERROR",
                    "ERR007: Execute service Error.");
            }
        }
    }
}
