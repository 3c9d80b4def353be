using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.Modules.Employees.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Employees.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1.Modules.Employees;

/// <summary>
/// Employee Family Controller API Version 1.0.
/// </summary>
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[Authorize]
[ApiController]
public class EmployeeFamilyController : ControllerBase
{
    #region Fields

    private readonly IEmployeeFamilyService _familyService;

    #endregion

    #region constructor

    /// <summary>
    /// Employee Family Controller.
    /// </summary>
    /// <param name="familyService">Employee family service dependency injection.</param>
    /// <exception cref="ArgumentNullException">The Information service cannot be null.</exception>
    public EmployeeFamilyController(IEmployeeFamilyService familyService)
    {
        // Fails when the controller is built if no service is supplied, instead of on the first
        // request.
        _familyService = familyService ?? throw new ArgumentNullException(nameof(familyService));
    }

    #endregion

    #region Employee Family Controller Methods

    /// <summary>
    /// Get a family member by ID.
    /// </summary>
    /// <param name="id">The ID of the family to retrieve.</param>
    /// <returns>Return an IActionResult response.</returns>
    [MapToApiVersion("1.0")]
    [HttpGet("{id}")]
    public async Task<IActionResult> GetById(int id)
    {
        // Ids start at 1, so zero and negative values are rejected here without calling the
        // service.
        if (id <= 0)
        {
            return BadRequest(new BaseResponse<EmployeeFamilyDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR009: El identificador proporcionado no es válido.",
            });
        }

        var response = await _familyService.GetByIdAsync(id);

        // Any failed service response is returned as 404, whatever the cause of the failure.
        return response.Status ? Ok(response) : NotFound(response);
    }

    /// <summary>
    /// Get the family members of an employee.
    /// </summary>
    /// <param name="employeeId">The ID of the employee.</param>
    /// <returns>Return an IActionResult response.</returns>
    [MapToApiVersion("1.0")]
    [Route("employee/{employeeId}")]
    [Authorize]
    [HttpGet]
    public async Task<IActionResult> GetFamilyByEmployeeId(int employeeId)
    {
        // Same rule as GetById: only positive employee ids reach the service.
        if (employeeId <= 0)
        {
            return BadRequest(new BaseResponse<EmployeeFamilyDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR009: El identificador proporcionado no es válido.",
            });
        }

        var response = await _familyService.GetFamilyByEmployeeIdAsync(employeeId);

        // Any failed service response is reported as 404 here too.
        return response.Status ? Ok(response) : NotFound(response);
    }

    /// <summary>
    /// Create a family member.
    /// </summary>
    /// <param name="employeeFamily">family request data.</param>
    /// <returns>Return an IActionResult response.</returns>
    [MapToApiVersion("1.0")]
    [HttpPost]
    public async Task<IActionResult> Create([FromBody] EmployeeFamilyDTO employeeFamily)
    {
        // A null body is answered with ERR010 and never reaches the service.
        if (employeeFamily == null)
        {
            return BadRequest(new BaseResponse<EmployeeFamilyDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR010: La solicitud no puede estar vacía.",
            });
        }

        var response = await _familyService.CreateAsync(employeeFamily);
        // Returns 201 with a Location header built from GetById and the new Id, so the service
        // result must carry Data.
        return CreatedAtAction(nameof(GetById), new { id = response.Data.Id }, response);
    }

    /// <summary>
    /// Update an existing family request.
    /// </summary>
    /// <param name="id">The ID of the family to update.</param>
    /// <param name="employeeFamily">Updated family request data.</param>
    /// <returns>Return an IActionResult response.</returns>
    [MapToApiVersion("1.0")]
    [HttpPut("{id}")]
    public async Task<IActionResult> Update(int id, [FromBody] EmployeeFamilyDTO employeeFamily)
    {
        // The route id must equal the body Id, so one record cannot be updated through another
        // record's URL. A null body and a mismatch both return ERR009.
        if (employeeFamily == null || employeeFamily.Id != id)
        {
            return BadRequest(new BaseResponse<bool>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR009: El identificador proporcionado no es válido.",
            });
        }

        var response = await _familyService.UpdateAsync(employeeFamily);

        // Any failed update is reported as 404.
        return response.Status ? Ok(response) : NotFound(response);
    }

    /// <summary>
    /// Delete a family request by ID.
    /// </summary>
    /// <param name="id">The ID of the family to delete.</param>
    /// <returns>Return an IActionResult response.</returns>
    [MapToApiVersion("1.0")]
    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(int id)
    {
        // Same positive-id rule as GetById; zero or negative ids never reach the delete.
        if (id <= 0)
        {
            return BadRequest(new BaseResponse<bool>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR009: El identificador proporcionado no es válido.",
            });
        }

        var response = await _familyService.DeleteAsync(id);

        // Any failed delete is reported as 404.
        return response.Status ? Ok(response) : NotFound(response);
    }

    #endregion
}
