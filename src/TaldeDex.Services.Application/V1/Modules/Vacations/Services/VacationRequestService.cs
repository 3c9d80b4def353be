/*
 * Exposes vacation-request operations to callers and wraps every repository result in a
 * BaseResponse envelope. Empty or missing data becomes a NOT_FOUND error response, and caught
 * exceptions are logged and turned into INTERNAL_SERVER_ERROR responses. Creating or resolving a
 * request continues into CreateRequestNotification, which gathers employee and period data into
 * one email DTO and passes it to RegisterNotification; that method renders a template and stores
 * an email header row. Bulk creation matches uploaded rows to employees, saves them in one call,
 * and queues the still-pending rows on VacationNotificationWorker.Queue. The approval page address
 * and the CC address are fixed once in the constructor and shared by every notification.
 */
using Microsoft.Extensions.Options;
using TaldeDex.Services.Application.V1.Modules.Security.Interface;
using TaldeDex.Services.Application.V1.Modules.Vacations.Interface;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.Infrastructure.Persistence.V1.Employees.Interfaces;
using TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces;
using System.Text;

namespace TaldeDex.Services.Application.V1.Modules.Vacations.Services
{
    /// <summary>
    /// Servicio de aplicación para la gestión de solicitudes de vacaciones.
    /// </summary>
    public class VacationRequestService : IVacationRequestService
    {
        /// <summary>
        /// A snapshot of options.Value is taken at construction, so later changes to the options
        /// object are not seen by this instance.
        /// </summary>
        private readonly AppSettings _appSettings;
        private readonly IVacationRequestRepository _vacationRequestRepository;
        private readonly ILoggingService _loggingService;
        private readonly IErrorHandlerService _errorHandlerService;
        private readonly INotificationRepository _notificationRepository;
        private readonly IEmployeeRepository _employeeRepository;
        private readonly ITokenService _tokenService;
        /// <summary>
        /// The approval page address: Jwt.UrlRedirect followed by "/aprobacion-vacaciones". The
        /// approve and reject links built in CreateRequestNotification append their query strings
        /// to it.
        /// </summary>
        private readonly string _authorizeUrl;
        /// <summary>
        /// This value is copied into the EmailCC field of every email header that
        /// RegisterNotification stores.
        /// </summary>
        private readonly string _emailCC;

        public VacationRequestService(
        IOptions<AppSettings> options,
        IVacationRequestRepository vacationRequestRepository,
        ILoggingService loggingService,
        IErrorHandlerService errorHandlerService,
        INotificationRepository notificationRepository,
        IEmployeeRepository employeeRepository,
        ITokenService tokenService)
        {
            // Unlike the other dependencies, the options value is not null-checked. A null Jwt or
            // Notifications section makes the two assignments below throw NullReferenceException
            // during construction.
            _appSettings = options.Value;
            // Each dependency fails fast: a null argument throws ArgumentNullException naming that
            // parameter.
            _vacationRequestRepository = vacationRequestRepository ?? throw new ArgumentNullException(nameof(vacationRequestRepository));
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
            _errorHandlerService = errorHandlerService ?? throw new ArgumentNullException(nameof(errorHandlerService));
            _employeeRepository = employeeRepository ?? throw new ArgumentNullException(nameof(employeeRepository));
            _notificationRepository = notificationRepository ?? throw new ArgumentNullException(nameof(notificationRepository));
            _tokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
            _authorizeUrl = _appSettings.Jwt.UrlRedirect + "/aprobacion-vacaciones";
            _emailCC = _appSettings.Notifications.EmailCC;
        }

        /// <summary>
        /// Obtiene todas las solicitudes de vacaciones.
        /// </summary>
        public async Task<BaseResponse<IEnumerable<VacationRequestDTO>>> GetAllAsync()
        {
            try
            {
                var result = await _vacationRequestRepository.GetAllAsync();
                // An empty result is reported as a NOT_FOUND error rather than a success with no
                // data. A null result would make Any throw, and the catch below would report it as
                // an internal error.
                if (!result.Any())
                {
                    return _errorHandlerService.HandleErrorResponse<IEnumerable<VacationRequestDTO>>(
                        MessageCode.NOT_FOUND, "ERR006: No records found.");
                }

                return new BaseResponse<IEnumerable<VacationRequestDTO>>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = "INF006: Records listed successfully.",
                    Data = result
                };
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log. The caller receives the generic
                // ERR007 text.
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<IEnumerable<VacationRequestDTO>>(
                    MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// IsConfirmed is passed to the repository unchanged. No records gives NOT_FOUND and an
        /// exception gives ERR007, the same as GetAllAsync.
        /// </summary>
        public async Task<BaseResponse<IEnumerable<VacationRequestDTO>>> GetByResponsibleAsync(int responsibleId, string IsConfirmed)
        {
            try
            {
                var result = await _vacationRequestRepository.GetByResponsibleAsync(responsibleId, IsConfirmed);
                if (!result.Any())
                {
                    return _errorHandlerService.HandleErrorResponse<IEnumerable<VacationRequestDTO>>(
                        MessageCode.NOT_FOUND, "ERR006: No records found.");
                }
                return new BaseResponse<IEnumerable<VacationRequestDTO>>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = "INF006: Records listed successfully.",
                    Data = result
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<IEnumerable<VacationRequestDTO>>(
                    MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// This is the same flow as GetByResponsibleAsync, but the filter is the requesting
        /// employee's id plus the IsConfirmed flag.
        /// </summary>
        public async Task<BaseResponse<IEnumerable<VacationRequestDTO>>> GetByEmployeeAsync(int employeeId, string IsConfirmed)
        {
            try
            {
                var result = await _vacationRequestRepository.GetByEmployeeAsync(employeeId, IsConfirmed);
                if (!result.Any())
                {
                    return _errorHandlerService.HandleErrorResponse<IEnumerable<VacationRequestDTO>>(
                        MessageCode.NOT_FOUND, "ERR006: No records found.");
                }
                return new BaseResponse<IEnumerable<VacationRequestDTO>>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = "INF006: Records listed successfully.",
                    Data = result
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<IEnumerable<VacationRequestDTO>>(
                    MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// Obtiene una solicitud de vacaciones por su ID.
        /// </summary>
        public async Task<BaseResponse<VacationRequestDTO>> GetByIdAsync(int id)
        {
            try
            {
                var result = await _vacationRequestRepository.GetByIdAsync(id);
                // A null result from the repository means the id did not match, and it is reported
                // as NOT_FOUND.
                if (result == null)
                {
                    return _errorHandlerService.HandleErrorResponse<VacationRequestDTO>(
                        MessageCode.NOT_FOUND, $"ERR006: No records found.");
                }

                return new BaseResponse<VacationRequestDTO>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = $"INF005: Record retrieved successfully with ID {id}.",
                    Data = result
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<VacationRequestDTO>(
                    MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// Crea registros masivos de solicitudes de vacaciones.
        /// </summary>
        public async Task<BaseResponse<IEnumerable<VacationRequestDTO>>> CreateMassiveAsync(IEnumerable<VacationMassiveDTO> vacationMassiveDTOs, SessionUserInfoDTO userInfoDTO)
        {
            try
            {
                // Employees are loaded once, and each uploaded row is then matched in memory
                // against this list.
                var employees = await _employeeRepository.GetAllAsync();

                // Only null stops the batch here. An empty list passes, no row then matches, and
                // an empty batch is saved.
                if (employees == null)
                {
                    return new BaseResponse<IEnumerable<VacationRequestDTO>>
                    {
                        Status = false,
                        StatusCode = MessageCode.NOT_FOUND,
                        Message = "ERR011: Error a procesar el registro masivo o fueron creados parcialmente."
                    };
                }

                var vacationDTOs = new List<VacationRequestDTO>();
                // One timestamp is shared by the whole batch, so every row gets the same audit,
                // request and confirmation times.
                var dateNow = DateTime.Now;
                foreach (var dto in vacationMassiveDTOs)
                {
                    // Both identifications are trimmed before comparing, and only employees with
                    // RelationId 1 qualify. With duplicates, the first match wins. Rows without a
                    // match are skipped silently, so the result can be shorter than the input. A
                    // null identification on either side throws, and the whole call then ends in
                    // the ERR011 response.
                    var employeeById = employees.FirstOrDefault(x => x.Identification.Trim() == dto.EmployeeIdentification.Trim() && x.RelationId == 1);

                    if (employeeById != null)
                    {
                        // SendNotification picks one of two shapes. True saves a pending row with
                        // "N"/"N" flags, Status false, both mail flags false, null confirmation
                        // and authorization data, and an empty observation. False saves an already
                        // approved row with "S"/"S", Status true, both mail flags true, and
                        // confirmation by the uploading user at dateNow, marked "REGISTRADO SIN
                        // APROBACIÓN". The responsible employee is the matched employee's
                        // SupervisorId.
                        vacationDTOs.Add(new VacationRequestDTO
                        {
                            EmployeeId = employeeById.Id,
                            ResponsibleEmployeeId = employeeById.SupervisorId,
                            StartDate = dto.StartDate,
                            EndDate = dto.EndDate,
                            VacationDays = dto.VacationDays,
                            EnjoyedDays = dto.VacationDays,
                            ConfirmationUser = dto.SendNotification ? null : userInfoDTO.UserIdentification,
                            AuditUser = userInfoDTO.UserIdentification,
                            ConfirmationDate = dto.SendNotification ? null : dateNow,
                            AuthorizationDate = dto.SendNotification ? null : dateNow,
                            AuditDate = dateNow,
                            RequestDate = dateNow,
                            IsAuthorized = dto.SendNotification ? "N" : "S",
                            IsConfirmed = dto.SendNotification ? "N" : "S",
                            Status = !dto.SendNotification,
                            IsVacation = true,
                            IsConfirmationMailSent = !dto.SendNotification,
                            IsMailSent = !dto.SendNotification,
                            ConfirmationObservation = dto.SendNotification ? "" : "REGISTRADO SIN APROBACIÓN",
                        });
                    }
                }
                // The loop below walks the rows returned by the repository, not the input list, so
                // the queued items carry what the repository handed back.
                var result = await _vacationRequestRepository.CreateRangeAsync(vacationDTOs);

                #region CREA NOTIFICACIONES
                foreach (var req in result)
                {
                    // Only rows saved as pending are queued, because SendNotification true stored
                    // IsConfirmationMailSent as false. Pre-approved rows get no notification.
                    if(req.IsConfirmationMailSent != true)
                    {
                        var employee = employees.FirstOrDefault(x => x.Id == req.EmployeeId);
                        if (employee != null)
                        {
                            // The session is built from the matched employee, not from the
                            // uploading user, so any later lookups keyed by UserIdentification
                            // resolve to that employee.
                            var user = new SessionUserInfoDTO
                            {
                                UserId = employee.Id.ToString(),
                                UserIdentification = employee.Identification
                            };
                            // The method only enqueues the item and does not wait for it to be
                            // processed before it returns.
                            VacationNotificationWorker.Queue.Enqueue(new VacationNotificationQueueItem
                            {
                                User = user,
                                VacationRequest = req
                            });
                        }
                    }
                }
                #endregion
                return new BaseResponse<IEnumerable<VacationRequestDTO>>
                {
                    Status = true,
                    StatusCode = MessageCode.CREATED,
                    Message = "INF011: Registros masivos creados exitosamente.",
                    Data = result
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                // Any exception, including one thrown after CreateRangeAsync has saved rows,
                // returns the ERR011 text. No rollback happens here.
                return _errorHandlerService.HandleErrorResponse<IEnumerable<VacationRequestDTO>>(
                    MessageCode.INTERNAL_SERVER_ERROR, "ERR011: Error a procesar el registro masivo o fueron creados parcialmente.");
            }
        }

        /// <summary>
        /// Crea una nueva solicitud de vacaciones.
        /// </summary>
        public async Task<BaseResponse<VacationRequestDTO>> CreateAsync(VacationRequestDTO vacationRequestDTO, SessionUserInfoDTO userInfoDTO)
        {
            try
            {
                // A null session identification is stored as an empty audit user. DateTime.Now is
                // read twice below, so AuditDate and RequestDate can differ slightly. EnjoyedDays
                // starts equal to VacationDays.
                vacationRequestDTO.AuditUser = userInfoDTO.UserIdentification ?? "";
                vacationRequestDTO.AuditDate = DateTime.Now;
                vacationRequestDTO.RequestDate = DateTime.Now;
                vacationRequestDTO.EnjoyedDays = vacationRequestDTO.VacationDays;

                var vacationRequestCreatedDTO = await _vacationRequestRepository.CreateAsync(vacationRequestDTO);

                // Both a null result and an Id of 0 count as failure. In that case the status code
                // and message are read from the repository's StatusCode and Message properties,
                // which describe this last call.
                if (vacationRequestCreatedDTO == null || vacationRequestCreatedDTO?.Id == 0)
                {
                    return new BaseResponse<VacationRequestDTO>
                    {
                        Status = false,
                        StatusCode = _vacationRequestRepository.StatusCode,
                        Message = _vacationRequestRepository.Message
                    };
                }


                // The record is already saved at this point. The bool result is ignored, but an
                // exception thrown from here reaches the catch below, so the caller gets ERR007
                // even though the request exists.
                await CreateRequestNotification(userInfoDTO, vacationRequestCreatedDTO);
                return new BaseResponse<VacationRequestDTO>
                {
                    Status = true,
                    StatusCode = MessageCode.CREATED,
                    Message = $"INF002: Record created successfully with ID {vacationRequestCreatedDTO.Id}.",
                    Data = vacationRequestCreatedDTO
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<VacationRequestDTO>(
                    MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// When IsResolveApproval is false, two templates are registered: a creation notice to the
        /// employee and an approval request to the supervisor. When it is true, a single response
        /// template is registered. Reaching the end returns true even if RegisterNotification
        /// reported false. Exceptions from the lookups propagate to the caller.
        /// </summary>
        public async Task<bool> CreateRequestNotification(SessionUserInfoDTO userInfoDTO, VacationRequestDTO vacationRequestDTO, bool IsResolveApproval = false)
        {
            // Both lookups are keyed by the session's UserIdentification, not by
            // vacationRequestDTO.EmployeeId. That is why UpdateIsConfirmedAsync and the bulk path
            // build a session from the request's employee.
            var employeeInfo = await _employeeRepository.GetEmployeeInfoAsync(userInfoDTO.UserIdentification);
            var detailVacations = await _vacationRequestRepository.GetVacationPeriodsAsync(userInfoDTO.UserIdentification);
            // This total sums AvailableDays over every returned period. For example, periods with
            // 5 and 7.5 available days give 12.5.
            decimal totalAvailableDays = 0;
            // The current request Id is passed along so that the pending total leaves this
            // request out.
            var totalDaysPending = await _vacationRequestRepository.GetTotalDaysPendingAsync(employeeInfo.EmployeeId, vacationRequestDTO.Id);
            var detailVacationNotification = new List<DetailVacationNotificationEmailDTO>();

            foreach (var vacationItem in detailVacations)
            {
                totalAvailableDays += vacationItem.AvailableDays;
                detailVacationNotification.Add(new DetailVacationNotificationEmailDTO
                {
                    StartDateFormat = vacationItem.StartDate ?? "",
                    EndDateFormat = vacationItem.EndDate ?? "",
                    DaysEarned = vacationItem.EarnedDays,
                    DaysEarnedBySeniority = vacationItem.AdditionalDays,
                    TotalVacationDays = vacationItem.TotalVacationDays,
                    UsedDays = vacationItem.UsedDays
                });
            }

            // PreferredName is used whenever it is not null, even when it is empty. Dates use the
            // yyyy-MM-dd format, or become empty when null. VacationDays.Value throws
            // InvalidOperationException if the request has no day count.
            var emailNotify = new VacationNotificationEmailDTO
            {
                RequestId = vacationRequestDTO.Id,
                EmployeeName = employeeInfo?.PreferredName != null ? employeeInfo.PreferredName : employeeInfo.FullName,
                EmployeeId = employeeInfo.EmployeeId,
                EmployeeEmail = employeeInfo.WorkEmail,
                StartDateFormat = vacationRequestDTO.StartDate?.ToString("yyyy-MM-dd") ?? "",
                EndDateFormat = vacationRequestDTO.EndDate?.ToString("yyyy-MM-dd") ?? "",
                ApprovalName = employeeInfo.SupervisorName,
                RequestDays = vacationRequestDTO.VacationDays.Value,
                AvailableDays = totalAvailableDays,
                AnticipatedDays = totalDaysPending,
                AuditUser = userInfoDTO.UserIdentification,
                detail = detailVacationNotification
            };

            if (!IsResolveApproval)
            {
                _loggingService.LogWarning($"Crear CREACION_SOLICITUD {vacationRequestDTO.Id}");
                // This first email goes to the employee's work email, which is the EmployeeEmail
                // value at this point.
                await RegisterNotification(emailNotify, "CREACION_SOLICITUD");

                // The two tokens differ only in the action, Approve or Reject. Both are tied to
                // the same request and supervisor. SupervisorId.Value throws
                // InvalidOperationException when the employee has no supervisor.
                var tokenApprove = await _tokenService.GenerateApprovalToken(
                  vacationRequestDTO.Id,
                   employeeInfo.SupervisorId.Value,
                   "Approve",
                   employeeInfo.SupervisorIdentification,
                   "BoletaVacaciones"
                    );
                var tokenReject = await _tokenService.GenerateApprovalToken(
                  vacationRequestDTO.Id,
                   employeeInfo.SupervisorId.Value,
                   "Reject",
                   employeeInfo.SupervisorIdentification,
                   "BoletaVacaciones"
                    );

                // The names are URL-encoded, so spaces, & or # in them reach the page as written.
                var employeeName = Uri.EscapeDataString(emailNotify.EmployeeName ?? "");
                var approvalName = Uri.EscapeDataString(emailNotify.ApprovalName ?? "");
                // The approve link carries the approve token as token and the reject token as
                // tokenToDeny. The reject link swaps the two tokens. Dates and days are not
                // escaped; only the names are.
                emailNotify.UrlApproval = $"{_authorizeUrl}?token={tokenApprove}&startDate={emailNotify.StartDateFormat}&endDate={emailNotify.EndDateFormat}&days={emailNotify.RequestDays}&tokenToDeny={tokenReject}&employeeName={employeeName}&approvalName={approvalName}&action=Approve";
                emailNotify.UrlReject = $"{_authorizeUrl}?token={tokenReject}&startDate={emailNotify.StartDateFormat}&endDate={emailNotify.EndDateFormat}&days={emailNotify.RequestDays}&tokenToDeny={tokenApprove}&employeeName={employeeName}&approvalName={approvalName}&action=Reject";
                // The same DTO is reused for the second email, so EmployeeEmail is overwritten
                // only after the creation notice has been registered. Swapping this order would
                // send the creation notice to the supervisor.
                emailNotify.EmployeeEmail = employeeInfo.SupervisorEmail;
                _loggingService.LogWarning($"Crear APROBACION_SOLCITUD {vacationRequestDTO.Id}");
                await RegisterNotification(emailNotify, "APROBACION_SOLCITUD");
            }
            else
            {
                // Only "S" counts as approval. Any other value, including null, is reported as
                // "Rechazada".
                emailNotify.IsApprove = vacationRequestDTO.IsConfirmed == "S";
                emailNotify.ApprovalResponse = vacationRequestDTO.IsConfirmed == "S" ? "Aprobada" : "Rechazada";
                // The observation goes into the template model and is also copied onto the stored
                // email header in RegisterNotification.
                emailNotify.Observation = vacationRequestDTO.ConfirmationObservation;
                _loggingService.LogWarning($"Crear RESPUESTA_SOLICITUD {vacationRequestDTO.Id}");
                await RegisterNotification(emailNotify, "RESPUESTA_SOLICITUD");
            }
            return true;
        }

        /// <summary>
        /// The template is rendered through the notification repository, and the email is then
        /// stored as a header row with IsSent false; this method does not send it. Any exception is
        /// logged and turned into false, so callers are not interrupted.
        /// </summary>
        public async Task<bool> RegisterNotification(VacationNotificationEmailDTO emailNotify, string templateCode)
        {
            try
            {
                var (body, subject) = await _notificationRepository.GenerateVacationRequestHtmlWithRazorAsync(emailNotify, templateCode);

                var emailHeaderNotification = new EmailHeaderNotificationDTO
                {
                    EmailTo = emailNotify.EmployeeEmail,
                    EmailCC = _emailCC,
                    EmailBCC = "",
                    Subject = $"{subject} - {emailNotify.RequestId}",
                    Body = Encoding.UTF8.GetBytes(body),
                    BodyText = body,
                    Requester = "gpnomina",
                    HasAttachment = false,
                    IsSent = false,
                    Observation = emailNotify.Observation,
                    AuditUser = emailNotify.AuditUser,
                    AuditDate = DateTime.Now
                };
                await _notificationRepository.InsertEmailHeaderNotificationAsync(emailHeaderNotification);
                return true;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return false;
            }
        }
        /// <summary>
        /// Actualiza una solicitud de vacaciones existente.
        /// </summary>
        public async Task<BaseResponse<VacationRequestDTO>> UpdateAsync(int id, VacationRequestDTO vacationRequestDTO)
        {
            try
            {
                // A null result means no request matched the id, and it is reported as NOT_FOUND.
                // No notification is sent on this path.
                var updatedRequest = await _vacationRequestRepository.UpdateAsync(id, vacationRequestDTO);
                if (updatedRequest == null)
                {
                    return _errorHandlerService.HandleErrorResponse<VacationRequestDTO>(
                        MessageCode.NOT_FOUND, $"ERR006: No records found.");
                }

                return new BaseResponse<VacationRequestDTO>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = $"INF003: Record updated successfully with ID {updatedRequest.Id}.",
                    Data = updatedRequest
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<VacationRequestDTO>(
                    MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }


        /// <summary>
        /// The decision is saved first. Then the request's employee is loaded and used as the
        /// session, so the response email resolves that employee's data rather than the approver's.
        /// </summary>
        public async Task<BaseResponse<VacationRequestDTO>> UpdateIsConfirmedAsync(int id, string isConfirm, string observation, string user)
        {
            try
            {
                var updatedRequest = await _vacationRequestRepository.UpdateIsConfirmAsync(id, isConfirm, observation, user);
                if (updatedRequest == null)
                {
                    return _errorHandlerService.HandleErrorResponse<VacationRequestDTO>(
                        MessageCode.NOT_FOUND, $"ERR006: No records found.");
                }

                // A null employee makes the next line throw. The catch then returns ERR007 even
                // though the confirmation has already been saved.
                var employee = await _employeeRepository.GetByIdAsync(updatedRequest.EmployeeId);
                var userSession = new SessionUserInfoDTO() { UserIdentification = employee.Identification, UserId = employee.Id.ToString() };
                // The bool result is ignored. A failed template or insert does not change the
                // success response.
                await CreateRequestNotification(userSession, updatedRequest, true); //Enviar correo para informar respuesta

                return new BaseResponse<VacationRequestDTO>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = $"INF003: Record updated successfully with ID {updatedRequest.Id}.",
                    Data = updatedRequest
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<VacationRequestDTO>(
                    MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }


        /// <summary>
        /// Elimina una solicitud de vacaciones por su ID.
        /// </summary>
        public async Task<BaseResponse<bool>> DeleteAsync(int id)
        {
            try
            {
                // A false result from the repository is reported as NOT_FOUND. Exceptions become
                // ERR007.
                var deleted = await _vacationRequestRepository.DeleteAsync(id);
                if (!deleted)
                {
                    return _errorHandlerService.HandleErrorResponse<bool>(
                        MessageCode.NOT_FOUND, $"ERR006: No records found.");
                }

                return new BaseResponse<bool>
                {
                    Status = true,
                    StatusCode = MessageCode.SUCCESS,
                    Message = $"INF004: Record deleted successfully with ID {id}.",
                    Data = true
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<bool>(
                    MessageCode.INTERNAL_SERVER_ERROR, "ERR007: Execute service Error.");
            }
        }
    }
}
