using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.V1.Modules.Employees.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Employees.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1;

/// <summary>
/// Controller for working with employees
/// </summary>
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[Authorize]
[ApiController]
public class EmployeesController : ControllerBase
{
    private readonly IEmployeeService _employeeService;

    /// <summary>
    /// Initializes a new instance of the EmployeesController class.
    /// </summary>
    public EmployeesController(IEmployeeService employeeService)
    {
        // Fails at construction when dependency injection supplies no service, instead of on the
        // first request.
        _employeeService = employeeService ?? throw new ArgumentNullException(nameof(employeeService));
    }

    #region General

    #region V1

    /// <summary>
    /// Gets an employee by their identification
    /// </summary>
    /// <param name="identification">The identification of the employee to retrieve</param>
    /// <returns>An action result containing the employee information</returns>
    [MapToApiVersion("1.0")]
    [HttpGet("{identification}")]
    public async Task<IActionResult> GetV1(string identification)
    {
        // Whitespace-only values are rejected as well, so the service never receives a blank
        // identification.
        if (string.IsNullOrWhiteSpace(identification))
        {
            return BadRequest(new BaseResponse<EmployeeInfoDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR001: The parameter must not be empty."
            });
        }

        var employee = await _employeeService.GetEmployeeInfoAsync(identification);

        // Answers 200 with whatever the service returned. No status is mapped to NotFound here.
        return Ok(employee);
    }
    #endregion V1

    #endregion General
}
