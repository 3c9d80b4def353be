using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.Modules.Vacations.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1.Modules.Vacations;

/// <summary>
/// Vacation Controller API Version 1.0.
/// </summary>
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[Authorize]
[ApiController]
public class VacationsController : ControllerBase
{
    #region Fields

    private readonly IVacationService _vacationService;

    #endregion

    #region constructor

    /// <summary>
    /// Vacation Controller.
    /// </summary>
    /// <param name="vacationService">Vacation service dependency injection.</param>
    /// <exception cref="ArgumentNullException">The Information service cannot be null.</exception>
    public VacationsController(IVacationService vacationService)
    {
        _vacationService = vacationService ?? throw new ArgumentNullException(nameof(vacationService));
    }

    #endregion

    #region Vacations Controller Methods

    /// <summary>
    /// Get all vacation by person identification.
    /// </summary>
    /// <param name="identification">The identification of the employee.</param>
    /// <returns>Return a IActionResult response.</returns>
    [MapToApiVersion("1.0")]
    [HttpGet("history/{identification}")]
    public async Task<IActionResult> GetHistory(string identification)
    {
        // A whitespace-only identification counts as empty and gets ERR001 with a 400 response,
        // without calling the service.
        if (string.IsNullOrWhiteSpace(identification))
        {
            return BadRequest(new BaseResponse<VacationPeriodDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR001: The parameter must not be empty.",
            });
        }

        var response = await _vacationService.GetVacationPeriodsAsync(identification);
        // Always returns 200, even when the service reports failure, so callers must check Status
        // in the returned body.
        return Ok(response);
    }

    #endregion
}
