using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.Modules.Security.Interface;
using TaldeDex.Services.Application.Modules.Vacations.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.PublicApi.Controllers.v1.Modules.General;
using Asp.Versioning;

namespace TaldeDex.Services.PublicApi.Controllers.v1.Modules.Vacations
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    public class VacationRequestsController: BaseController
    {
        private readonly ILoginService _loginService;
        private readonly IVacationRequestService _vacationRequestService;
        private readonly ITokenService _tokenService;

        /// <summary>
        /// Constructor del controlador de VacationRequests.
        /// </summary>
        /// <param name="vacationRequestService">Servicio de gestión de solicitudes de vacaciones inyectado.</param>
        /// <exception cref="ArgumentNullException">Se lanza si el servicio no está disponible.</exception>
        public VacationRequestsController(IVacationRequestService vacationRequestService, ITokenService tokenService, ILoginService loginService)
        {
            _vacationRequestService = vacationRequestService ?? throw new ArgumentNullException(nameof(vacationRequestService));
            _tokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
            _loginService = loginService ?? throw new ArgumentNullException(nameof(loginService));
        }

        /// <summary>
        /// Obtiene las solicitudes de vacaciones asignadas al usuario autenticado.
        /// </summary>
        /// <returns>Lista de solicitudes de vacaciones.</returns>
        [MapToApiVersion("1.0")]
        [HttpGet("assigned")]
        [Authorize]
        public async Task<IActionResult> GetByUserAuth([FromQuery] string IsConfirmed)
        {
            SessionUserInfoDTO userInfo = GetAuthenticatedUserInformation();

            if (userInfo == null)
            {
                return StatusCode(StatusCodes.Status401Unauthorized, new BaseResponse<SessionUserInfoDTO>
                {
                    Status = false,
                    StatusCode = "UNAUTHORIZED",
                    Message = "ERR011: No se pudo obtener la información del usuario autenticado."
                });
            }
            return Ok(await _vacationRequestService.GetByResponsibleAsync(int.Parse(userInfo.UserId), IsConfirmed));
        }

        /// <summary>
        /// Obtiene las solicitudes de vacaciones del usuario autenticado.
        /// </summary>
        /// <returns>Lista de solicitudes de vacaciones.</returns>
        [MapToApiVersion("1.0")]
        [HttpGet("me")]
        [Authorize]
        public async Task<IActionResult> GetRequestCreatedByAuth([FromQuery] string IsConfirmed)
        {
            SessionUserInfoDTO userInfo = GetAuthenticatedUserInformation();

            if (userInfo == null)
            {
                return StatusCode(StatusCodes.Status401Unauthorized, new BaseResponse<SessionUserInfoDTO>
                {
                    Status = false,
                    StatusCode = "UNAUTHORIZED",
                    Message = "ERR011: No se pudo obtener la información del usuario autenticado."
                });
            }

            return Ok(await _vacationRequestService.GetByEmployeeAsync(int.Parse(userInfo.UserId), IsConfirmed));
        }

        /// <summary>
        /// Obtiene todas las solicitudes de vacaciones.
        /// </summary>
        /// <returns>Lista de solicitudes de vacaciones.</returns>
        [MapToApiVersion("1.0")]
        [HttpGet]
        [Authorize]
        public async Task<IActionResult> GetAll()
        {
            var response = await _vacationRequestService.GetAllAsync();
            return Ok(response);
        }

        /// <summary>
        /// Obtiene una solicitud de vacaciones específica por su ID.
        /// </summary>
        /// <param name="id">Identificador de la solicitud de vacaciones.</param>
        /// <returns>Solicitud de vacaciones encontrada o error si no existe.</returns>
        [MapToApiVersion("1.0")]
        [HttpGet("{id}")]
        [Authorize]
        public async Task<IActionResult> GetById(int id)
        {
            if (id <= 0)
            {
                return BadRequest(new BaseResponse<VacationRequestDTO>
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR009: El identificador proporcionado no es válido."
                });
            }

            var response = await _vacationRequestService.GetByIdAsync(id);
            return !response.Status ? NotFound(response) : Ok(response);
        }

        /// <summary>
        /// Crea una nueva solicitud de vacaciones.
        /// </summary>
        /// <param name="vacationRequestDTO">Datos de la solicitud de vacaciones a crear.</param>
        /// <returns>Solicitud de vacaciones creada o error si no se puede crear.</returns>
        [MapToApiVersion("1.0")]
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Create([FromBody] VacationRequestDTO vacationRequestDTO)
        {
            if (vacationRequestDTO is null || vacationRequestDTO.EmployeeId is 0)
                return BadRequest(new BaseResponse<VacationRequestDTO>
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR010: La solicitud no puede estar vacía."
                });

            SessionUserInfoDTO userInfo = GetAuthenticatedUserInformation();

            if (userInfo == null)
            {
                return StatusCode(StatusCodes.Status401Unauthorized, new BaseResponse<SessionUserInfoDTO>
                {
                    Status = false,
                    StatusCode = "UNAUTHORIZED",
                    Message = "ERR011: No se pudo obtener la información del usuario autenticado."
                });
            }
            var response = await _vacationRequestService.CreateAsync(vacationRequestDTO, userInfo);
            return !response.Status ? BadRequest(response) : CreatedAtAction(nameof(GetById), new { id = response.Data.Id }, response);
        }

        /// <summary>
        /// Crea nuevas solicitudes de vacaciones masivamente a partir de una lista de empleados.
        /// </summary>
        /// <param name="vacationMassiveDTOs">Lista de datos para crear solicitudes masivas.</param>
        /// <returns>Lista de solicitudes creadas o un error si no se pueden procesar.</returns>
        [MapToApiVersion("1.0")]
        [HttpPost("massive")]
        [Authorize]
        public async Task<IActionResult> CreateMassive([FromBody] IEnumerable<VacationMassiveDTO> vacationMassiveDTOs)
        {
            if (vacationMassiveDTOs is null || !vacationMassiveDTOs.Any())
                return BadRequest(new BaseResponse<VacationRequestDTO>
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR010: La solicitud no puede estar vacía."
                });

            // Obtener información del usuario autenticado
            SessionUserInfoDTO userInfo = GetAuthenticatedUserInformation();

            if (userInfo == null)
            {
                return StatusCode(StatusCodes.Status401Unauthorized, new BaseResponse<SessionUserInfoDTO>
                {
                    Status = false,
                    StatusCode = "UNAUTHORIZED",
                    Message = "ERR011: No se pudo obtener la información del usuario autenticado."
                });
            }
            // Llamar al servicio de creación masiva
            var response = await _vacationRequestService.CreateMassiveAsync(vacationMassiveDTOs, userInfo);

            // Validar respuesta del servicio
            return !response.Status ? BadRequest(response) : Ok(response);
        }


        /// <summary>
        /// Actualiza una solicitud de vacaciones existente.
        /// </summary>
        /// <param name="id">Identificador de la solicitud de vacaciones a actualizar.</param>
        /// <param name="vacationRequestDTO">Datos actualizados de la solicitud de vacaciones.</param>
        /// <returns>Solicitud de vacaciones actualizada o error si no se puede actualizar.</returns>
        [MapToApiVersion("1.0")]
        [HttpPut("{id}")]
        [Authorize]
        public async Task<IActionResult> Update(int id, [FromBody] VacationRequestDTO vacationRequestDTO)
        {
            if (id <= 0 || vacationRequestDTO == null)
            {
                return BadRequest(new BaseResponse<VacationRequestDTO>
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR009: El identificador proporcionado no es válido."
                });
            }

            BaseResponse<SessionUserInfoDTO> userInfo = ValidateAuthenticatedUser(vacationRequestDTO.EmployeeId);
            
            if (!userInfo.Status)
            {
                return StatusCode(userInfo.StatusCode == "UNAUTHORIZED" ? StatusCodes.Status401Unauthorized : StatusCodes.Status400BadRequest, userInfo);
            }

            vacationRequestDTO.AuditUser = userInfo.Data?.UserIdentification ?? "";
            vacationRequestDTO.AuditDate = DateTime.Now;

            var response = await _vacationRequestService.UpdateAsync(id, vacationRequestDTO);
            return !response.Status ? NotFound(response) : Ok(response);
        }

        /// <summary>
        /// Elimina una solicitud de vacaciones existente por su ID.
        /// </summary>
        /// <param name="id">Identificador de la solicitud de vacaciones a eliminar.</param>
        /// <returns>Mensaje de éxito si la eliminación fue correcta o error si no se pudo eliminar.</returns>
        [MapToApiVersion("1.0")]
        [HttpDelete("{id}")]
        [Authorize]
        public async Task<IActionResult> Delete(int id)
        {
            if (id <= 0)
            {
                return BadRequest(new BaseResponse<bool>
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR009: El identificador proporcionado no es válido."
                });
            }

            var response = await _vacationRequestService.DeleteAsync(id);
            return !response.Status ? NotFound(response) : Ok(response);
        }

        /// <summary>
        /// Aprueba una solicitud de vacaciones, actualizando su estado y observaciones.
        /// </summary>
        /// <param name="approveRequestVacationDTO">Objeto que contiene la información de aprobación de la solicitud de vacaciones,
        /// incluyendo el identificador del usuario que aprueba, la solicitud a aprobar y la observación.</param>
        /// <returns>
        /// Un <see cref="IActionResult"/> que indica el resultado de la acción. Retorna:
        /// <list type="bullet">
        /// <item><description>200 OK: La solicitud fue aprobada exitosamente, con detalles de la solicitud actualizada.</description></item>
        /// <item><description>400 Bad Request: Si la información proporcionada es incorrecta o si el token es inválido.</description></item>
        /// <item><description>500 Internal Server Error: Si ocurre un error inesperado durante la ejecución.</description></item>
        /// </list>
        /// </returns>
        /// <remarks>
        /// Este método verifica la validez del token de aprobación y actualiza el estado de la solicitud de vacaciones
        /// según la acción realizada por el usuario aprobador. Si la operación es exitosa, se invalida el token utilizado para la aprobación.
        /// </remarks>
        [MapToApiVersion("1.0")]
        [HttpPost("approve")]
        public async Task<IActionResult> ApproveUser([FromBody] ApproveRequestVacationDTO approveRequestVacationDTO)
        {
            try
            {
                // Validar el token de aprobación utilizando el servicio correspondiente
                var responseValidityApprove = await _tokenService.GetTokenValidity(approveRequestVacationDTO.TokenToApprove);

                if (!responseValidityApprove.Status)
                {
                    // Si `GetTokenValidity` falla → Retornar BadRequest 400 con la respuesta del servicio
                    return BadRequest(responseValidityApprove);
                }


                var claimsPrincipal = _tokenService.ValidateToken(approveRequestVacationDTO.TokenToApprove);

                var requestId = int.Parse(claimsPrincipal.Claims.First(c => c.Type == "requestId").Value);
                var userId = int.Parse(claimsPrincipal.Claims.First(c => c.Type == "userIdApproval").Value);
                var action = claimsPrincipal.Claims.First(c => c.Type == "action").Value;
                var userCredential = claimsPrincipal.Claims.First(c => c.Type == "userApproval").Value;

                var responseValidityCredentials = await _loginService.ValidateCredentialsAsync(userCredential, approveRequestVacationDTO.CredentialKey);

                if (responseValidityCredentials.StatusCode == "RESET_PASSWORD")
                {
                    return BadRequest(responseValidityCredentials);
                }

                if (responseValidityCredentials.Data == null)
                {
                    return BadRequest(responseValidityCredentials);
                }

                if (responseValidityCredentials.Data.Id != userId)
                {
                    responseValidityCredentials.Status = false;
                    responseValidityCredentials.StatusCode = "BAD_REQUEST";
                    responseValidityCredentials.Message = "ERR017: El Aprobador no esta autorizar o no es el correcto.";
                    return BadRequest(responseValidityCredentials);
                }

                var isConfirmed = action == "Approve" ? "S" : "R";
                var observation = action == "Approve" ? $"APROBADO {userCredential}" : approveRequestVacationDTO.Observation;

                var response = await _vacationRequestService.UpdateIsConfirmedAsync(requestId, isConfirmed, observation, userCredential);

                if (response.Data == null || response.Data.Id == 0)
                {
                    // Si `UpdateIsConfirmedAsync` falla → Retornar BadRequest 400
                    return BadRequest(response);
                }

                await _tokenService.InvalidateToken(approveRequestVacationDTO.TokenToApprove);
                await _tokenService.InvalidateToken(approveRequestVacationDTO.TokenToDeny);

                return Ok(response);
            }
            catch (Exception ex)
            {
                var errorResponse = new
                {
                    Status = false,
                    StatusCode = "500",
                    ErrorCode = "SERVER_ERROR",
                    Message = "Ha ocurrido un error en el servidor.",
                    FullMessage = ex.Message
                };
                return StatusCode(StatusCodes.Status500InternalServerError, errorResponse);
            }
        }

        /// <summary>
        /// Aprueba o deniega múltiples solicitudes de vacaciones de forma masiva.
        /// </summary>
        /// <param name="approveRequestVacationDTO">Solicitud que contiene la lista de Ids de solicitudes y la acción a realizar.</param>
        /// <returns>Resultado de la operación masiva.</returns>
        [MapToApiVersion("1.0")]
        [HttpPost("approve/massive")]
        [Authorize]
        public async Task<IActionResult> MassiveApprove([FromBody] ApproveRequestVacationDTO approveRequestVacationDTO)
        {
            try
            {
                // Validar información del usuario autenticado
                var sessionInfo = GetAuthenticatedUserInformation();
                if (sessionInfo == null)
                {
                    return StatusCode(StatusCodes.Status401Unauthorized, new BaseResponse<SessionUserInfoDTO>
                    {
                        Status = false,
                        StatusCode = "UNAUTHORIZED",
                        Message = "ERR011: No se pudo obtener la información del usuario autenticado."
                    });
                }

                if (approveRequestVacationDTO.Ids == null || !approveRequestVacationDTO.Ids.Any() || (approveRequestVacationDTO.Action != ActionToApprove.Approve && approveRequestVacationDTO.Action != ActionToApprove.Deny))
                {
                    return BadRequest(new BaseResponse<bool>
                    {
                        Data = false,
                        Status = false,
                        StatusCode = "BAD_REQUEST",
                        Message = "ERR015: Los parametros o cuerpo no puede estar vacía."
                    });
                }

                var isApprove = approveRequestVacationDTO.Action == ActionToApprove.Approve;
                var isConfirmed = isApprove ? "S" : "R";
                var observation = isApprove ? $"APROBADO {sessionInfo.UserIdentification}" : approveRequestVacationDTO.Observation;
                var notProcessedIds = new List<int>();


                foreach (var id in approveRequestVacationDTO.Ids)
                {
                    // Solo el responsable asignado a la solicitud puede aprobarla o rechazarla
                    var requestResponse = await _vacationRequestService.GetByIdAsync(id);
                    if (requestResponse.Data?.ResponsibleEmployeeId?.ToString() != sessionInfo.UserId)
                    {
                        notProcessedIds.Add(id);
                        continue;
                    }

                    // Actualizar el estado de la solicitud de vacaciones
                    var updateResponse = await _vacationRequestService.UpdateIsConfirmedAsync(
                        id, 
                        isConfirmed,
                        observation,
                        sessionInfo.UserIdentification);
                    if (updateResponse.Status)
                        await _tokenService.InvalidateTokenByModel("BoletaVacaciones", id);
                    else
                        notProcessedIds.Add(id);
                }

                if (notProcessedIds.Any())
                {
                    return BadRequest(new BaseResponse<bool>
                    {
                        Data = false,
                        Status = false,
                        StatusCode = "BAD_REQUEST",
                        Message = $"ERR020: No se procesaron las solicitudes {string.Join(", ", notProcessedIds)}: no existen o el aprobador no es el correcto."
                    });
                }

                return Ok(new BaseResponse<bool>()
                {
                    Data = true,
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = "INF012: Aprobación masiva procesada correctamente."
                });
            }
            catch (Exception ex)
            {
                var errorResponse = new
                {
                    Status = false,
                    StatusCode = "500",
                    ErrorCode = "SERVER_ERROR",
                    Message = "Ha ocurrido un error en el servidor.",
                    FullMessage = ex.Message
                };
                return StatusCode(StatusCodes.Status500InternalServerError, errorResponse);
            }
        }
    }
}
