using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.V1.Modules.Vacations.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1;

/// <summary>
/// Controller for working with holidays
/// </summary>
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[Authorize]
[ApiController]
public class HolidaysController : ControllerBase
{
    private readonly IHolidayService _holidayService;

    /// <summary>
    /// Initializes a new instance of the HolidaysController class
    /// Initializes the controller with its dependencies
    /// </summary>
    /// <param name="holidayService">Holiday service</param>
    public HolidaysController(IHolidayService holidayService)
    {
        // Fails at construction when dependency injection supplies no service, instead of on the
        // first request.
        _holidayService = holidayService ?? throw new ArgumentNullException(nameof(holidayService));
    }

    #region Methods

    /// <summary>
    /// Gets all holidays of the current year
    /// </summary>
    /// <returns>Action result containing a list of holidays</returns>
    [HttpGet]
    [MapToApiVersion("1.0")]
    public async Task<IActionResult> GetAllByCurrentYear()
    {
        var response = await _holidayService.GetAllByCurrentYearAsync();

        // Any false Status from the service is reported as 404, whatever the reason.
        return response.Status == false ? NotFound(response) : Ok(response);
    }

    /// <summary>
    /// Gets a holiday by its identifier
    /// </summary>
    /// <param name="id">Identifier of the holiday to get</param>
    /// <returns>Action result containing the requested holiday</returns>
    [HttpGet("{id}")]
    [MapToApiVersion("1.0")]
    public async Task<IActionResult> GetById(int id)
    {
        // Zero and negative ids are rejected before the service is called.
        if (id <= 0)
        {
            return BadRequest(new BaseResponse<HolidayDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR009: El identificador proporcionado no es válido."
            });
        }

        var response = await _holidayService.GetByIdAsync(id);

        return response.Status == false ? NotFound(response) : Ok(response);
    }

    /// <summary>
    /// Creates a new holiday
    /// </summary>
    /// <param name="holiday">Holiday to create</param>
    /// <returns>Action result containing the created holiday</returns>
    [HttpPost]
    [MapToApiVersion("1.0")]
    public async Task<IActionResult> Create([FromBody] HolidayDTO holiday)
    {
        if (holiday == null)
        {
            return BadRequest(new BaseResponse<HolidayDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR010: La solicitud no puede estar vacía."
            });
        }

        var response = await _holidayService.CreateAsync(holiday);

        // The Location header is built from the GetById route, using the Id in the service's
        // response data.
        return CreatedAtAction("GetById", new { id = response.Data.Id }, response);
    }
    /// <summary>
    /// Updates an existing holiday
    /// </summary>
    /// <param name="id">Identifier of the holiday to update</param>
    /// <param name="holiday">Holiday with updated data</param>
    /// <returns>Action result indicating the success or failure of the operation</returns>
    [HttpPut("{id}")]
    [MapToApiVersion("1.0")]
    public async Task<IActionResult> Update(int id, [FromBody] HolidayDTO holiday)
    {
        // The body's Id must equal the route id, so a request cannot change a record other than
        // the one its URL names.
        if (holiday == null || holiday.Id != id)
        {
            return BadRequest(new BaseResponse<bool>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR009: El identificador proporcionado no es válido."
            });
        }

        var response = await _holidayService.UpdateAsync(holiday);

        // Any failed update, including a missing record, is reported as 404.
        return response.Status == false ? NotFound(response) : Ok(response);
    }

    /// <summary>
    /// Deletes a holiday
    /// </summary>
    /// <param name="id">Identifier of the holiday to delete</param>
    /// <returns>Action result indicating the success or failure of the operation</returns>
    [HttpDelete("{id}")]
    [MapToApiVersion("1.0")]
    public async Task<IActionResult> Delete(int id)
    {
        // Zero and negative ids are rejected before the service is called.
        if (id <= 0)
        {
            return BadRequest(new BaseResponse<bool>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR009: El identificador proporcionado no es válido."
            });
        }

        var response = await _holidayService.DeleteAsync(id);

        // Any false Status from the delete is reported as 404.
        return response.Status == false ? NotFound(response) : Ok(response);
    }

    #endregion Methods
}
