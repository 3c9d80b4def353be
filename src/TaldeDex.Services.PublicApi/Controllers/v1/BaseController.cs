using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Security.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1;

/// <summary>
/// Base controller that includes utility methods for validating the authenticated user
/// </summary>
[ApiController]
public abstract class BaseController : ControllerBase
{
    /// <summary>
    /// Get the authenticated user's complete information from their claims.
    /// </summary>
    /// <returns>An object containing the authenticated user's name, email, user ID, and role.</returns>
    protected SessionUserInfoDTO GetAuthenticatedUserInformation()
    {
        // Each claim is looked up by its exact type name. A missing claim leaves its property null
        // instead of throwing, so callers must check the fields they rely on.
        return new SessionUserInfoDTO
        {
            Name = User.FindFirst("Name")?.Value,
            Email = User.FindFirst("Email")?.Value,
            UserId = User.FindFirst("UserId")?.Value,
            Role = User.FindFirst("Role")?.Value,
            Application = User.FindFirst("Application")?.Value,
            UserIdentification = User.FindFirst("UserIdentification")?.Value,
            SupervisorId = User.FindFirst("SupervisorId")?.Value
        };
    }

    /// <summary>
    /// Get the authenticated user's identification from their claims.
    /// </summary>
    /// <returns>The user's identification as a string.</returns>
    protected string? GetAuthenticatedUserIdentification()
    {
        return User.FindFirst("UserIdentification")?.Value;
    }

    /// <summary>
    /// Get the authenticated user's supervisor ID from their claims.
    /// </summary>
    /// <returns>The supervisor's ID as a string.</returns>
    protected string? GetAuthenticatedSupervisorId()
    {
        return User.FindFirst("SupervisorId")?.Value;
    }

    /// <summary>
    /// Get the authenticated user's ID from their claims.
    /// </summary>
    /// <returns>The user's ID as a string.</returns>
    protected string? GetAuthenticatedUserId()
    {
        return User.FindFirst("UserId")?.Value;
    }

    /// <summary>
    /// Validates that the authenticated user exists and matches the specified employee ID.
    /// </summary>
    /// <param name="employeeId">The employee ID to validate against the authenticated user.</param>
    /// <returns>Returns the authenticated user's information if validation passes.</returns>
    protected BaseResponse<SessionUserInfoDTO> ValidateAuthenticatedUser(int? employeeId = default)
    {
        var userInfo = GetAuthenticatedUserInformation();
        // An empty claim counts as missing. This check runs first so that int.Parse below only
        // ever sees a non-empty UserId.
        if (string.IsNullOrEmpty(userInfo?.UserIdentification) || string.IsNullOrEmpty(userInfo?.UserId))
        {
            return new BaseResponse<SessionUserInfoDTO>
            {
                Status = false,
                StatusCode = "UNAUTHORIZED",
                Message = "ERR011: No se pudo obtener la información del usuario autenticado."
            };
        }

        // With no employeeId, only authentication is checked. The UserId claim must hold an
        // integer for int.Parse. For example, claim "42" with employeeId 42 passes, and 43 returns
        // BAD_REQUEST.
        if (employeeId.HasValue && int.Parse(userInfo.UserId) != employeeId.Value)
        {
            return new BaseResponse<SessionUserInfoDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR012: Los parametros enviados no corresponden con la información del usuario autenticado."
            };
        }

        // Data is set only on success. Failure responses leave it at its default.
        return new BaseResponse<SessionUserInfoDTO>
        {
            Status = true,
            StatusCode = "SUCCESS",
            Message = "Usuario autenticado",
            Data = userInfo
        };
    }

    /// <summary>
    /// Validates that the authenticated user exists and matches both the specified employee ID and supervisor ID.
    /// </summary>
    /// <param name="employeeId">The employee ID to validate against the authenticated user.</param>
    /// <param name="supervisorId">The supervisor ID to validate against the authenticated user's supervisor.</param>
    /// <returns>Returns the authenticated user's information if validation passes.</returns>
    protected BaseResponse<SessionUserInfoDTO> ValidateAuthenticatedUserAndSupervisor(int employeeId, int supervisorId)
    {
        var userInfo = GetAuthenticatedUserInformation();
        // SupervisorId is also required here, unlike in ValidateAuthenticatedUser, because both
        // IDs are parsed below.
        if (string.IsNullOrEmpty(userInfo?.UserIdentification) || string.IsNullOrEmpty(userInfo?.UserId) || string.IsNullOrEmpty(userInfo?.SupervisorId))
        {
            return new BaseResponse<SessionUserInfoDTO>
            {
                Status = false,
                StatusCode = "UNAUTHORIZED",
                Message = "ERR011: No se pudo obtener la información del usuario autenticado."
            };
        }

        // Both IDs must match. A mismatch in either one is enough to reject the request. Both
        // claims must hold integers for int.Parse.
        if (int.Parse(userInfo.UserId) != employeeId || int.Parse(userInfo.SupervisorId) != supervisorId)
        {
            return new BaseResponse<SessionUserInfoDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR012: Los parametros enviados no corresponden con la información del usuario autenticado."
            };
        }

        return new BaseResponse<SessionUserInfoDTO>
        {
            Status = true,
            StatusCode = "SUCCESS",
            Message = "Usuario autenticado",
            Data = userInfo
        };
    }
}
