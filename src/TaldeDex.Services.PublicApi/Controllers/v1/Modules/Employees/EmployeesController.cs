using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.Modules.Employees.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Employees.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1.Modules.Employees;

/// <summary>
/// Employees Controller API Version 1.0.
/// </summary>
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[Authorize]
[ApiController]
public class EmployeesController : ControllerBase
{
    #region Fields

    private readonly IEmployeeService _employeeService;

    #endregion

    #region constructor

    /// <summary>
    /// Employees Controller.
    /// </summary>
    /// <param name="employeeService">Employee service dependency injection.</param>
    /// <exception cref="ArgumentNullException">The Information service cannot be null.</exception>
    public EmployeesController(IEmployeeService employeeService)
    {
        _employeeService = employeeService ?? throw new ArgumentNullException(nameof(employeeService));
    }

    #endregion

    #region Employees Controller Methods

    /// <summary>
    /// Get all employee by person identification.
    /// </summary>
    /// <param name="identification">The identification of the employee.</param>
    /// <returns>Return a IActionResult response.</returns>
    [MapToApiVersion("1.0")]
    [HttpGet("{identification}")]
    public async Task<IActionResult> GetV1(string identification)
    {
        // A whitespace-only identification counts as empty and gets ERR001 with a 400 response.
        if (string.IsNullOrWhiteSpace(identification))
        {
            return BadRequest(new BaseResponse<EmployeeInfoDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR001: The parameter must not be empty.",
            });
        }

        var response = await _employeeService.GetEmployeeInfoAsync(identification);
        // Always returns 200, even when the service reports failure, so callers must read Status
        // in the body.
        return Ok(response);
    }

    #endregion
}
