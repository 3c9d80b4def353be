/*
 * Reads identity claims of the request's authenticated user into a session DTO and compares them
 * with caller-supplied ids, returning a BaseResponse instead of an HTTP result so the derived
 * controller chooses the status code. A separate versioned controller returns configuration
 * settings from the general service. Claims are looked up by literal type names, so an absent
 * claim becomes null rather than an exception, and both validation helpers start from
 * GetAuthenticatedUserInformation before parsing and comparing ids.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.Modules.General.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Domain.Modules.Shared.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1.Modules.General;

/// <summary>
/// Base Controller to include common methods.
/// </summary>
[ApiController]
public abstract class BaseController : ControllerBase
{
    /// <summary>
    /// Each property takes the first claim of exactly that type, or null when the token has none;
    /// the DTO itself is never null, even for an anonymous user.
    /// </summary>
    protected SessionUserInfoDTO GetAuthenticatedUserInformation()
    {
        return new SessionUserInfoDTO
        {
            Name = User.FindFirst("Name")?.Value,
            Email = User.FindFirst("Email")?.Value,
            UserId = User.FindFirst("UserId")?.Value,
            Role = User.FindFirst("Role")?.Value,
            Application = User.FindFirst("Application")?.Value,
            UserIdentification = User.FindFirst("UserIdentification")?.Value,
            SupervisorId = User.FindFirst("SupervisorId")?.Value,
        };
    }

    /// <summary>
    /// Single-claim shortcuts like this one return the claim value or null without building the
    /// whole DTO.
    /// </summary>
    protected string GetAuthenticatedUserIdentification()
    {
        return User.FindFirst("UserIdentification")?.Value;
    }

    protected string GetAuthenticatedSupervisorId()
    {
        return User.FindFirst("SupervisorId")?.Value;
    }

    protected string GetAuthenticatedUserId()
    {
        return User.FindFirst("UserId")?.Value;
    }

    /// <summary>
    /// With no employeeId, only the presence of the identification and UserId claims is checked;
    /// with one, the UserId claim must also equal it. Example: a UserId claim of "42" with
    /// employeeId 42 gives SUCCESS with the DTO in Data, while employeeId 7 gives ERR012.
    /// </summary>
    protected BaseResponse<SessionUserInfoDTO> ValidateAuthenticatedUser(int? employeeId = default)
    {
        var userInformation = GetAuthenticatedUserInformation();

        // Missing identity claims are reported as UNAUTHORIZED before any parsing, so int.Parse
        // below only sees a non-empty UserId.
        if (string.IsNullOrEmpty(userInformation?.UserIdentification) || string.IsNullOrEmpty(userInformation?.UserId))
        {
            return new BaseResponse<SessionUserInfoDTO>()
            {
                Status = false,
                StatusCode = "UNAUTHORIZED",
                Message = "ERR011: No se pudo obtener la información del usuario autenticado.",
            };
        }

        // UserId must hold integer text here, because int.Parse throws on anything else; a
        // mismatch is reported as a bad request, not as an authentication failure.
        if (employeeId.HasValue && int.Parse(userInformation.UserId) != employeeId)
        {
            return new BaseResponse<SessionUserInfoDTO>()
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR012: Los parametros enviados no corresponden con la información del usuario autenticado.",
            };
        }

        return new BaseResponse<SessionUserInfoDTO>()
        {
            Status = true,
            StatusCode = "SUCCESS",
            Message = "Usuario autenticado",
            Data = userInformation,
        };
    }

    /// <summary>
    /// Stricter form that also requires a SupervisorId claim and checks both ids; both parameters
    /// are mandatory, so there is no skip case.
    /// </summary>
    protected BaseResponse<SessionUserInfoDTO> ValidateAuthenticatedUserAndSupervisor(int employeeId, int supervisorId)
    {
        var userInformation = GetAuthenticatedUserInformation();

        if (string.IsNullOrEmpty(userInformation?.UserIdentification) ||
            string.IsNullOrEmpty(userInformation?.UserId) ||
            string.IsNullOrEmpty(userInformation?.SupervisorId))
        {
            return new BaseResponse<SessionUserInfoDTO>()
            {
                Status = false,
                StatusCode = "UNAUTHORIZED",
                Message = "ERR011: No se pudo obtener la información del usuario autenticado.",
            };
        }

        // Either mismatch gives ERR012: claims UserId 42 and SupervisorId 5 pass only for
        // employeeId 42 with supervisorId 5.
        if (int.Parse(userInformation.UserId) != employeeId || int.Parse(userInformation.SupervisorId) != supervisorId)
        {
            return new BaseResponse<SessionUserInfoDTO>()
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR012: Los parametros enviados no corresponden con la información del usuario autenticado.",
            };
        }

        return new BaseResponse<SessionUserInfoDTO>()
        {
            Status = true,
            StatusCode = "SUCCESS",
            Message = "Usuario autenticado",
            Data = userInformation,
        };
    }
}

/// <summary>
/// General Controller API Version 1.0.
/// </summary>
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[Authorize]
[ApiController]
public class GeneralController : ControllerBase
{
    #region Fields

    private readonly IGeneralService _generalService;

    #endregion

    #region constructor

    /// <summary>
    /// General Controller.
    /// </summary>
    /// <param name="generalService">General service dependency injection.</param>
    /// <exception cref="ArgumentNullException">The Information service cannot be null.</exception>
    public GeneralController(IGeneralService generalService)
    {
        _generalService = generalService ?? throw new ArgumentNullException(nameof(generalService));
    }

    #endregion

    #region General Controller Methods

    /// <summary>
    /// Get all system configurations data async and available.
    /// </summary>
    /// <returns>Return a IActionResult response.</returns>
    [HttpGet]
    [Route("ConfigurationSettings")]
    public async Task<IActionResult> GetConfigurationSettingsAsync()
    {
        var response = await _generalService.GetConfigurationSettingsAsync();

        // A false Status from the service is returned as 404 with the same body.
        return response.Status ? Ok(response) : NotFound(response);
    }
    #endregion
}
