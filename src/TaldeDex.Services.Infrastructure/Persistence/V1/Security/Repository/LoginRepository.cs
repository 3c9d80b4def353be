/*
 * Authenticates a username and password by running the Portal_Login stored procedure, then loads
 * the matching Employee row and merges its profile with the procedure's row into a
 * LoginResponseDTO. Bad credentials and caught exceptions both come back as a response with
 * IsAuthenticated false and a coded message, rather than as thrown errors.
 */
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Employees.Entities;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Domain.Modules.Security.Entities;
using TaldeDex.Services.Infrastructure.Persistence.Context;
using TaldeDex.Services.Infrastructure.Persistence.V1.Security.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Security.Repository;

public class LoginRepository(
    NominaDBContext context,
    ILoggingService loggingService)
    : ILoginRepository
{
    /// <summary>
    /// Passing a null context or logging service fails when the repository is built, not when a
    /// login is attempted.
    /// </summary>
    private readonly NominaDBContext _context = context ?? throw new ArgumentNullException(nameof(context));
    private readonly ILoggingService _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));

    public async Task<LoginResponseDTO> AuthenticateAsync(string username, string password)
    {
        try
        {
            _loggingService.LogInfo("Portal_Login " + username);

            // Ejecutar SP en la base de datos
            var result = _context.LoginResult
                        .FromSqlInterpolated($"EXEC Portal_Login {username}, {password}")
                        .AsNoTracking()
                        .AsEnumerable()
                        .FirstOrDefault();

            // The procedure may return no row or a row with EmployeeId 0, and both are treated as
            // bad credentials with the same message.
            if (result is null || result.EmployeeId == 0)
            {
                _loggingService.LogWarning("ERR008: Usuario o contraseña incorrectos.");
                return new LoginResponseDTO
                {
                    IsAuthenticated = false,
                    Message = "ERR008: Usuario o contraseña incorrectos.",
                };
            }

            // This success entry is written before the Employee lookup, so a log can show INF007
            // followed by ERR002 for the same login.
            _loggingService.LogInfo("INF007: Inicio de sesión exitoso para IdentificacionFuncionario: {IdentificationNumber}", username);

            // If no Employee row matches the id from the procedure, user is null and the mapping
            // below throws; the catch then reports ERR002 instead of ERR008.
            var user = await _context.Employee.FirstOrDefaultAsync(x => x.Id == result.EmployeeId);

            // Profile fields come from the Employee row, while Message, EmployeeId and RoleName
            // come from the procedure's row; RoleName takes the procedure's FullName column, not
            // the employee's.
            return new LoginResponseDTO
            {
                Id = user.Id,
                FullName = user.FullName,
                PreferredFullName = user.PreferredFullName,
                Identification = user.Identification,
                WorkEmail = user.WorkEmail,
                PersonalEmail = user.PersonalEmail,
                Status = user.Status,
                SupervisorId = user.SupervisorId,
                IsAuthenticated = true,
                Message = result.ResponseMessage,
                EmployeeId = result.EmployeeId,
                RoleName = result.FullName,
            };
        }
        catch (Exception ex)
        {
            _loggingService.LogError(ex, "ERR002: Error executing stored procedure: {0} with parameter {1}.", "Portal_Login", username);
            // The exception's own text is logged but not returned; the message names only the
            // procedure and echoes the username.
            return new LoginResponseDTO
            {
                IsAuthenticated = false,
                Message = $"ERR002: Error executing stored procedure: Portal_Login with parameter {username}.",
            };
        }
    }
}
