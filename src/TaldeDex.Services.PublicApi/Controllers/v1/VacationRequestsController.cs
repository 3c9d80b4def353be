using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.V1.Modules.Security.Interface;
using TaldeDex.Services.Application.V1.Modules.Vacations.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    public class VacationRequestsController : BaseController
    {
        private readonly IVacationRequestService _vacationRequestService;
        private readonly ITokenService _tokenService;
        private readonly ILoginService _loginService;

        public VacationRequestsController(IVacationRequestService vacationRequestService,
            ITokenService tokenService,
            ILoginService loginService)
        {
            _vacationRequestService = vacationRequestService ?? throw new ArgumentNullException(nameof(vacationRequestService));
            _tokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
            _loginService = loginService ?? throw new ArgumentNullException(nameof(loginService));
        }


        /// <summary>
        /// Obtiene las solicitudes de vacaciones asignadas al usuario autenticado
        /// </summary>
        /// <param name="IsConfirmed">Filtro opcional por estado de confirmación ("S" para aprobadas, "N" para pendientes)</param>
        /// <response code="200">Retorna la lista de solicitudes de vacaciones del usuario</response>
        /// <response code="401">Error de autenticación o sesión expirada</response>
        [MapToApiVersion("1.0")]
        [HttpGet("assigned")]
        [Authorize]
        public async Task<IActionResult> GetByUserAuth([FromQuery] string IsConfirmed)
        {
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

            var result = await _vacationRequestService.GetByResponsibleAsync(int.Parse(sessionInfo.UserId), IsConfirmed);

            return Ok(result);
        }
        /// <summary>
        /// Obtiene las solicitudes de vacaciones creadas por el usuario autenticado
        /// </summary>
        /// <param name="IsConfirmed">Filtro opcional por estado de confirmación ("S" para aprobadas, "N" para pendientes)</param>
        /// <response code="200">Retorna la lista de solicitudes de vacaciones del usuario</response>
        /// <response code="401">Error de autenticación o sesión expirada</response>
        [MapToApiVersion("1.0")]
        [HttpGet("me")]
        [Authorize]
        public async Task<IActionResult> GetRequestCreatedByAuth([FromQuery] string IsConfirmed)
        {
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

            var result = await _vacationRequestService.GetByEmployeeAsync(int.Parse(sessionInfo.UserId), IsConfirmed);

            return Ok(result);
        }

        /// <summary>
        /// Obtiene las solicitudes de vacaciones pendientes del usuario autenticado o asignadas a él
        /// </summary>
        /// <response code="200">Retorna la lista de solicitudes de vacaciones propias o asignadas</response>
        [MapToApiVersion("1.0")]
        [HttpGet]
        [Authorize]
        public async Task<IActionResult> GetAll()
        {
            var result = await _vacationRequestService.GetAllAsync();
            var userId = int.Parse(GetAuthenticatedUserId());
            result.Data = result.Data?.Where(x => x.EmployeeId == userId || x.ResponsibleEmployeeId == userId).ToList();
            return Ok(result);
        }

        /// <summary>
        /// Obtiene una solicitud de vacaciones específica por su ID
        /// </summary>
        /// <param name="id">ID de la solicitud de vacaciones a consultar</param>
        /// <response code="200">Retorna la solicitud de vacaciones solicitada</response>
        /// <response code="400">ID proporcionado no válido</response>
        /// <response code="404">Solicitud de vacaciones no encontrada</response>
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

            var result = await _vacationRequestService.GetByIdAsync(id);

            return result.Status ? Ok(result) : NotFound(result);
        }

        /// <summary>
        /// Crea una nueva solicitud de vacaciones
        /// </summary>
        /// <param name="vacationRequestDTO">Datos de la solicitud de vacaciones a crear</param>
        /// <response code="200">Solicitud creada exitosamente</response>
        /// <response code="400">Datos no válidos o solicitud mal formada</response>
        /// <response code="401">Error de autenticación o sesión expirada</response>
        [MapToApiVersion("1.0")]
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> Create([FromBody] VacationRequestDTO vacationRequestDTO)
        {
            /// valida que la solicitud no sea nula
            if (vacationRequestDTO is null || vacationRequestDTO?.EmployeeId is null)
            {
                return BadRequest(new BaseResponse<VacationRequestDTO>
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR010: La solicitud no puede estar vacía."
                });
            }

            /// valida que la sesion sea valida y del usuario para aplicar la misma
            var sessionResult = ValidateAuthenticatedUser(vacationRequestDTO.EmployeeId);

            if (!sessionResult.Status)
            {
                return StatusCode(sessionResult.StatusCode == "UNAUTHORIZED" ? StatusCodes.Status401Unauthorized : StatusCodes.Status400BadRequest, sessionResult);
            }

            var result = await _vacationRequestService.CreateAsync(vacationRequestDTO, sessionResult.Data);

            if (!result.Status)
            {
                return BadRequest(result);
            }

            return CreatedAtAction(nameof(GetById), new { id = result.Data.Id }, result);
        }
        /// <summary>
        /// Crea un massiva solicitudes de vacaciones
        /// </summary>
        /// <param name="vacationMassiveDTOs">Datos de las solicitudes de vacaciones a crear</param>
        /// <response code="200">Solicitud fue un exitosa</response>
        /// <response code="400">Datos no válidos o solicitud mal formada</response>
        /// <response code="401">Error de autenticación o sesión expirada</response>
        [MapToApiVersion("1.0")]
        [HttpPost("massive")]
        [Authorize]
        public async Task<IActionResult> CreateMassive([FromBody] IEnumerable<VacationMassiveDTO> vacationMassiveDTOs)
        {

            /// valida que la solicitud no sea nula
            if (vacationMassiveDTOs is null || vacationMassiveDTOs?.Count() == 0)
            {
                return BadRequest(new BaseResponse<VacationRequestDTO>
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR010: La solicitud no puede estar vacía."
                });
            }

            /// valida que la sesion sea valida y del usuario para aplicar la misma
            SessionUserInfoDTO sessionInfo = GetAuthenticatedUserInformation();

            if (sessionInfo == null)
            {
                return StatusCode(StatusCodes.Status401Unauthorized, new BaseResponse<SessionUserInfoDTO>
                {
                    Status = false,
                    StatusCode = "UNAUTHORIZED",
                    Message = "ERR011: No se pudo obtener la información del usuario autenticado."
                });
            }

            var result = await _vacationRequestService.CreateMassiveAsync(vacationMassiveDTOs, sessionInfo);

            if (!result.Status)
            {
                return BadRequest(result);
            }

            return Ok(result);
        }
        /// <summary>
        /// Actualiza una solicitud de vacaciones existente
        /// </summary>
        /// <param name="id">ID de la solicitud a actualizar</param>
        /// <param name="vacationRequestDTO">Nuevos datos de la solicitud</param>
        /// <response code="200">Solicitud actualizada exitosamente</response>
        /// <response code="400">Datos no válidos o ID incorrecto</response>
        /// <response code="404">Solicitud no encontrada</response>
        [MapToApiVersion("1.0")]
        [HttpPut("{id}")]
        [Authorize]
        public async Task<IActionResult> Update(int id, [FromBody] VacationRequestDTO vacationRequestDTO)
        {
            if (id <= 0 || vacationRequestDTO is null)
            {
                return BadRequest(new BaseResponse<VacationRequestDTO>
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR009: El identificador proporcionado no es válido."
                });
            }

            var sessionResult = ValidateAuthenticatedUser(vacationRequestDTO.EmployeeId);

            /// valida que la solicitud guardada tambien sea del usuario autenticado
            if (sessionResult.Status)
            {
                var currentRequest = await _vacationRequestService.GetByIdAsync(id);
                sessionResult = ValidateAuthenticatedUser(currentRequest.Data?.EmployeeId);
            }

            if (!sessionResult.Status)
            {
                return StatusCode(sessionResult.StatusCode == "UNAUTHORIZED" ? StatusCodes.Status401Unauthorized : StatusCodes.Status400BadRequest, sessionResult);
            }

            /// actualiza el modelo con la info de la auditoria
            vacationRequestDTO.AuditUser = sessionResult.Data?.UserIdentification ?? "";
            vacationRequestDTO.AuditDate = DateTime.Now;

            var result = await _vacationRequestService.UpdateAsync(id, vacationRequestDTO);

            return result.Status ? Ok(result) : NotFound(result);
        }

        /// <summary>
        /// Elimina una solicitud de vacaciones existente
        /// </summary>
        /// <param name="id">ID de la solicitud a eliminar</param>
        /// <response code="200">Solicitud eliminada exitosamente</response>
        /// <response code="400">ID proporcionado no válido</response>
        /// <response code="404">Solicitud no encontrada</response>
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

            /// valida que la solicitud sea del usuario autenticado
            var currentRequest = await _vacationRequestService.GetByIdAsync(id);
            var sessionResult = ValidateAuthenticatedUser(currentRequest.Data?.EmployeeId);

            if (!sessionResult.Status)
            {
                return StatusCode(sessionResult.StatusCode == "UNAUTHORIZED" ? StatusCodes.Status401Unauthorized : StatusCodes.Status400BadRequest, sessionResult);
            }

            var result = await _vacationRequestService.DeleteAsync(id);

            return result.Status ? Ok(result) : NotFound(result);
        }
        /// <summary>
        /// Aprueba o rechaza una solicitud de vacaciones mediante tokens de validación
        /// </summary>
        /// <param name="approveRequestVacationDTO">Datos para aprobar/rechazar la solicitud que incluyen: TokenToApprove, TokenToDeny, CredentialKey y Action</param>
        /// <response code="200">Solicitud procesada exitosamente</response>
        /// <response code="400">Token o credenciales inválidos</response>
        /// <response code="500">Error en el servidor durante el proceso</response>
        [MapToApiVersion("1.0")]
        [HttpPost("approve")]
        public async Task<IActionResult> ApproveUser([FromBody] ApproveRequestVacationDTO approveRequestVacationDTO)
        {
            try
            {
                var validate = await _tokenService.GetTokenValidity(approveRequestVacationDTO.TokenToApprove);

                if (!validate.Status)
                {
                    return BadRequest(validate);
                }

                var token = _tokenService.ValidateToken(approveRequestVacationDTO.TokenToApprove);

                var id = int.Parse(token.Claims.First(c => c.Type == "requestId").Value);
                var userId = int.Parse(token.Claims.First(c => c.Type == "userIdApproval").Value);
                var action = token.Claims.First(c => c.Type == "action").Value;
                var user = token.Claims.First(c => c.Type == "userApproval").Value;

                var validationCredentials = await _loginService.ValidateCredentialsAsync(user, approveRequestVacationDTO.CredentialKey);

                if (validationCredentials.StatusCode == "RESET_PASSWORD")
                {
                    return BadRequest(validationCredentials);
                }

                if (validationCredentials.Data == null)
                {
                    return BadRequest(validationCredentials);
                }

                if (validationCredentials.Data.Id != userId)
                {
                    validationCredentials.Status = false;
                    validationCredentials.StatusCode = "BAD_REQUEST";
                    validationCredentials.Message = "ERR017: El Aprobador no esta autorizar o no es el correcto.";
                    return BadRequest(validationCredentials);
                }

                var isConfirmed = action == "Approve" ? "S" : "R";
                var observation = action == "Approve" ? $"APROBADO {user}" : approveRequestVacationDTO.Observation;

                var updateResult = await _vacationRequestService.UpdateIsConfirmedAsync(id, isConfirmed, observation, user);

                if (updateResult.Data is null || updateResult.Data?.Id is null)
                {
                    return BadRequest(updateResult);
                }

                await _tokenService.InvalidateToken(approveRequestVacationDTO.TokenToApprove, true);
                await _tokenService.InvalidateToken(approveRequestVacationDTO.TokenToDeny, true);

                return Ok(updateResult);
            }
            catch (Exception ex)
            {
                var response = new
                {
                    Status = false,
                    StatusCode = "500",
                    Code = "SERVER_ERROR",
                    Message = "Ha ocurrido un error en el servidor.",
                    Exception = ex.Message
                };

                return StatusCode(StatusCodes.Status500InternalServerError, response);
            }
        }
        /// <summary>
        /// Aprueba o rechaza un solicitud de vacaciones 
        /// </summary>
        /// <param name="approveRequestVacationDTO">Datos de aprobacion que incluyen: CredentialKey y Action</param>
        /// <response code="200">Solicitud procesada exitosamente</response>
        /// <response code="400">Token o credenciales inválidos</response>
        /// <response code="500">Error en el servidor durante el proceso</response>
        [MapToApiVersion("1.0")]
        [HttpPost("approve/massive")]
        [Authorize]
        public async Task<IActionResult> MassiveApprove([FromBody] ApproveRequestVacationDTO approveRequestVacationDTO)
        {
            try
            {
                var sessionInfo = GetAuthenticatedUserInformation();

                if (sessionInfo == null)
                {
                    return StatusCode(StatusCodes.Status401Unauthorized,
                        new BaseResponse<SessionUserInfoDTO>
                        {
                            Status = false,
                            StatusCode = "UNAUTHORIZED",
                            Message = "ERR011: No se pudo obtener la información del usuario autenticado."
                        });
                }
                                
                if (approveRequestVacationDTO.Ids is null || !approveRequestVacationDTO.Ids.Any() ||
                    (approveRequestVacationDTO.Action != ActionToApprove.Approve &&
                    approveRequestVacationDTO.Action != ActionToApprove.Reject))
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
                    /// solo el responsable asignado a la solicitud puede aprobarla o rechazarla
                    var request = await _vacationRequestService.GetByIdAsync(id);
                    if (request.Data?.ResponsibleEmployeeId?.ToString() != sessionInfo.UserId)
                    {
                        notProcessedIds.Add(id);
                        continue;
                    }

                    var result = await _vacationRequestService.UpdateIsConfirmedAsync(id, isConfirmed, observation, sessionInfo.UserIdentification);

                    if (result.Status)
                    {
                        await _tokenService.InvalidateTokenByModel("BoletaVacaciones", id);
                    }
                    else
                    {
                        notProcessedIds.Add(id);
                    }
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

                return Ok(new BaseResponse<bool>
                {
                    Data = true,
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = "INF012: Aprobación masiva procesada correctamente."
                });
            }
            catch (Exception ex)
            {
                var response = new
                {
                    Status = false,
                    StatusCode = "500",
                    Code = "SERVER_ERROR",
                    Message = "Ha ocurrido un error en el servidor.",
                    Exception = ex.Message
                };

                return StatusCode(StatusCodes.Status500InternalServerError, response);
            }
        }
    }
}
