using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.V1.Modules.Vacations.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1;

/// <summary>
/// Controlador para la gestión de vacaciones usando APIs versionadas y el servicio de aplicación.
/// </summary>
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[Authorize]
[ApiController]
public class VacationsController : ControllerBase
{
    private readonly IVacationService _vacationService;

    /// <summary>
    /// Constructor que recibe la dependencia del servicio de vacaciones.
    /// </summary>
    /// <param name="vacationService">Servicio de vacaciones.</param>
    public VacationsController(IVacationService vacationService)
    {
        // Failing here at construction surfaces a missing service registration before any request
        // is handled.
        _vacationService = vacationService ?? throw new ArgumentNullException(nameof(vacationService));
    }

    /// <summary>
    /// Obtiene el historial de vacaciones de un empleado por su identificación.
    /// </summary>
    /// <param name="identification">Identificación del empleado.</param>
    /// <returns>Historial de vacaciones.</returns>
    [MapToApiVersion("1.0")]
    [HttpGet("history/{identification}")]
    public async Task<IActionResult> GetHistory(string identification)
    {
        // A route segment can't normally be empty, but a value of only spaces (percent-encoded)
        // still binds, so this check also catches whitespace-only identifications before they
        // reach the service.
        if (string.IsNullOrWhiteSpace(identification))
        {
            // The error body uses the same BaseResponse envelope as a success, so clients can read
            // Status and StatusCode on both paths.
            return BadRequest(new BaseResponse<VacationPeriodDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR001: The parameter must not be empty."
            });
        }
        // The identification is passed through unchanged, without trimming or format checks.
        var result = await _vacationService.GetVacationPeriodsAsync(identification);
        return Ok(result);
    }
}
