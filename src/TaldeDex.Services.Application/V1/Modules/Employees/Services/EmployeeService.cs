/*
 * Answers employee queries and the first-access password change by calling the repository and
 * wrapping the result in a BaseResponse. Found data gets Status true and code SUCCESS, and a null
 * result becomes a NOT_FOUND response built by the error handler service. Three methods also catch
 * any exception, log it and return an INTERNAL_SERVER_ERROR response, while ValidateIsFirstAccess
 * lets exceptions reach its caller. The password update looks the employee up first, because the
 * repository update is keyed by the internal Id rather than the identification.
 */
using TaldeDex.Services.Application.V1.Modules.Employees.Interface;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using TaldeDex.Services.Infrastructure.Persistence.V1.Employees.Interfaces;
using System;
using System.Threading.Tasks;

namespace TaldeDex.Services.Application.V1.Modules.Employees.Services
{
    public class EmployeeService : IEmployeeService
    {
        private readonly IEmployeeRepository _employeeRepository;
        private readonly ILoggingService _loggingService;
        private readonly IErrorHandlerService _errorHandlerService;

        /// <summary>
        /// Each injected dependency is checked once here and ArgumentNullException is thrown if any
        /// is null, so the methods use the fields without further null checks.
        /// </summary>
        public EmployeeService(IEmployeeRepository employeeRepository,
                                ILoggingService loggingService,
                                IErrorHandlerService errorHandlerService)
        {
            _employeeRepository = employeeRepository ?? throw new ArgumentNullException(nameof(employeeRepository));
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
            _errorHandlerService = errorHandlerService ?? throw new ArgumentNullException(nameof(errorHandlerService));
        }
        /// <summary>
        /// Obtiene la información del empleado por su numero de identificacion
        /// </summary>
        /// <param name="identificationNumber"></param>
        /// <returns></returns>
        public async Task<BaseResponse<EmployeeInfoDTO>> GetEmployeeInfoAsync(string identificationNumber)
        {
            try
            {
                var employee = await _employeeRepository.GetEmployeeInfoAsync(identificationNumber);

                if (employee == null)
                {
                    // The format text has no placeholder, so string.Format returns it unchanged
                    // and the message does not carry the identification; the same holds for the
                    // other ERR006 calls.
                    return _errorHandlerService.HandleErrorResponse<EmployeeInfoDTO>("NOT_FOUND", string.Format("ERR006: No records found.", identificationNumber));
                }

                // The success message interpolates the identification, so ID 12345 gives "INF005:
                // Record retrieved successfully with ID 12345."
                return new BaseResponse<EmployeeInfoDTO>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = $"INF005: Record retrieved successfully with ID {identificationNumber}.",
                    Data = employee
                };
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log, and the caller gets the fixed ERR007
                // text with code INTERNAL_SERVER_ERROR.
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<EmployeeInfoDTO>("INTERNAL_SERVER_ERROR", "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// Obtiene un empleado por su número de identificación
        /// </summary>
        /// <param name="identification"></param>
        /// <returns></returns>
        public async Task<BaseResponse<EmployeeDTO>> GetEmployeeByIdentificationAsync(string identification)
        {
            try
            {
                var employee = await _employeeRepository.GetByIdentificationAsync(identification);

                if (employee == null)
                {
                    return _errorHandlerService.HandleErrorResponse<EmployeeDTO>("NOT_FOUND", string.Format("ERR006: No records found.", identification));
                }

                return new BaseResponse<EmployeeDTO>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = $"INF005: Record retrieved successfully with ID {identification}.",
                    Data = employee
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<EmployeeDTO>("INTERNAL_SERVER_ERROR", "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// Actualiza la contraseña de primer acceso del empleado
        /// </summary>
        /// <param name="identification"></param>
        /// <param name="isFirstAccess"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        public async Task<BaseResponse<EmployeeDTO>> UpdateFirstAccessPasswordAsync(string identification, bool isFirstAccess, string newPassword)
        {
            try
            {
                // This lookup resolves the identification to the stored employee so that its Id
                // can key the update; without it there is no Id to pass.
                var employee = await _employeeRepository.GetByIdentificationAsync(identification);

                if (employee == null)
                {
                    return _errorHandlerService.HandleErrorResponse<EmployeeDTO>("NOT_FOUND", string.Format("ERR006: No records found.", identification));
                }
                // The new password and the isFirstAccess flag are passed through as given, with no
                // validation or transformation in this method.
                var employeeUpdate = await _employeeRepository.UpdateFirstAccessPassword(employee.Id, isFirstAccess, newPassword);

                // A null from the update is also reported as NOT_FOUND, so callers cannot tell it
                // apart from a missing employee by status code alone.
                if (employeeUpdate == null)
                {
                    return _errorHandlerService.HandleErrorResponse<EmployeeDTO>("NOT_FOUND", string.Format("ERR006: No records found.", identification));
                }

                // Success uses code INF003 and returns the record handed back by the update, not
                // the one read before it.
                return new BaseResponse<EmployeeDTO>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = $"INF003: Record updated successfully with ID {identification}.",
                    Data = employeeUpdate
                };
            }
            catch (Exception ex)
            {
                // An exception from either repository call lands here, and nothing after the
                // failing call runs.
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<EmployeeDTO>("INTERNAL_SERVER_ERROR", "ERR007: Execute service Error.");
            }
        }
        /// <summary>
        /// Metodo que verifica si es el primer acceso del empleado
        /// </summary>
        /// <param name="identificationNumber"></param>
        /// <returns></returns>
        public async Task<BaseResponse<bool>> ValidateIsFirstAccess(string identificationNumber)
        {
            // Unlike the other methods, this one has no try block. A missing employee, like a failed
            // lookup (the repository answers null for both), is reported as NOT_FOUND.
            var employee = await _employeeRepository.GetByIdentificationAsync(identificationNumber);
            if (employee == null)
            {
                return _errorHandlerService.HandleErrorResponse<bool>("NOT_FOUND", "ERR006: No records found.");
            }
            // Data is true only when IsFirstAccess equals true; if that property is nullable, a
            // null flag yields false.
            return new BaseResponse<bool>
            {
                Status = true,
                StatusCode = "SUCCESS",
                Message = $"INF005: Record retrieved successfully with ID {identificationNumber}.",
                Data = employee.IsFirstAccess == true
            };
        }
    }
}
