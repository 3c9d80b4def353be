using TaldeDex.Services.Application.Modules.Employees.Interface;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using TaldeDex.Services.Infrastructure.Persistence.V1.Employees.Interfaces;

namespace TaldeDex.Services.Application.Modules.Employees.Services
{
    /// <summary>
    /// Wraps IEmployeeFamilyRepository results in BaseResponse. No method lets an exception escape.
    /// Failures are logged and returned as INTERNAL_SERVER_ERROR with the generic ERR007 text.
    /// </summary>
    public class EmployeeFamilyService : IEmployeeFamilyService
    {
        private readonly IEmployeeFamilyRepository _repository;
        private readonly ILoggingService _logger;
        private readonly IErrorHandlerService _errorHandler;

        public EmployeeFamilyService(IEmployeeFamilyRepository repository, ILoggingService logger, IErrorHandlerService errorHandler)
        {
            // Null dependencies fail at construction, not at the first request.
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _errorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
        }

        public async Task<BaseResponse<EmployeeFamilyDTO>> GetByIdAsync(int id)
        {
            try
            {
                // A null result becomes NOT_FOUND, so a successful response always carries a
                // non-null Data.
                var data = await _repository.GetByIdAsync(id);
                if (data == null)
                {
                    return _errorHandler.HandleErrorResponse<EmployeeFamilyDTO>(MessageCode.NOT_FOUND, "ERR006: No records found.");
                }
                return new BaseResponse<EmployeeFamilyDTO>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = $"INF005: Record retrieved successfully with ID {id}.",
                    Data = data
                };
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log. The caller sees the fixed ERR007
                // message.
                _logger.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandler.HandleErrorResponse<EmployeeFamilyDTO>(MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }

        public async Task<BaseResponse<IEnumerable<EmployeeFamilyDTO>>> GetFamilyByEmployeeIdAsync(int employeeId)
        {
            try
            {
                // A null and an empty collection both become NOT_FOUND. An employee with no family
                // records is reported the same way as an unknown employee id, and success never
                // carries an empty list.
                var data = await _repository.GetByEmployeeIdAsync(employeeId);
                if (data == null || !data.Any())
                {
                    return _errorHandler.HandleErrorResponse<IEnumerable<EmployeeFamilyDTO>>(MessageCode.NOT_FOUND, "ERR006: No records found.");
                }
                return new BaseResponse<IEnumerable<EmployeeFamilyDTO>>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = "INF006: Records listed successfully.",
                    Data = data
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandler.HandleErrorResponse<IEnumerable<EmployeeFamilyDTO>>(MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }

        public async Task<BaseResponse<EmployeeFamilyDTO>> CreateAsync(EmployeeFamilyDTO dto)
        {
            try
            {
                // Id is read from the returned object. If the repository returns null, the
                // resulting NullReferenceException is caught below and reported as ERR007.
                var created = await _repository.CreateAsync(dto);
                return new BaseResponse<EmployeeFamilyDTO>
                {
                    Status = true,
                    StatusCode = MessageCode.CREATED,
                    Message = $"INF002: Record created successfully with ID {created.Id}.",
                    Data = created
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandler.HandleErrorResponse<EmployeeFamilyDTO>(MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }

        public async Task<BaseResponse<bool>> UpdateAsync(EmployeeFamilyDTO dto)
        {
            try
            {
                // Any false from the repository is reported as NOT_FOUND, not as an internal
                // error. Success always returns Data = true.
                if (!await _repository.UpdateAsync(dto))
                {
                    return _errorHandler.HandleErrorResponse<bool>(MessageCode.NOT_FOUND, "ERR006: No records found.");
                }
                return new BaseResponse<bool>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = $"INF003: Record updated successfully with ID {dto.Id}.",
                    Data = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandler.HandleErrorResponse<bool>(MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }

        public async Task<BaseResponse<bool>> DeleteAsync(int id)
        {
            try
            {
                // As in UpdateAsync, a false from the repository is reported as NOT_FOUND.
                if (!await _repository.DeleteAsync(id))
                {
                    return _errorHandler.HandleErrorResponse<bool>(MessageCode.NOT_FOUND, "ERR006: No records found.");
                }
                return new BaseResponse<bool>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = $"INF004: Record deleted successfully with ID {id}.",
                    Data = true
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandler.HandleErrorResponse<bool>(MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }
    }
}
