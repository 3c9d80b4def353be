/*
 * Handles employee sign-in and the password lifecycle: login with a signed JWT, a credential check
 * that issues no token, password-reset requests that queue an email, and setting a new password on
 * first access. Every password is encrypted with the CryptoConfig settings from AppSettings before
 * it reaches the login repository or the employee service. The first-access flag from the employee
 * service is checked before any password comparison. A reset request gets a persisted token from
 * ITokenService, puts it in a link under the configured redirect URL and hands the rendered email
 * to RegisterNotification. Failures come back as BaseResponse error codes built by the error
 * handler; unexpected exceptions are logged and mapped to INTERNAL_SERVER_ERROR.
 */
using Microsoft.Extensions.Options;
using TaldeDex.Services.Application.V1.Modules.Employees.Interface;
using TaldeDex.Services.Application.V1.Modules.Security.Interface;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Employees.DTO;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.Infrastructure.Persistence.V1.Security.Interfaces;
using TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
namespace TaldeDex.Services.Application.V1.Modules.Security.Services
{
    public class LoginService : ILoginService
    {
        private readonly ILoginRepository _loginRepository;
        private readonly INotificationRepository _notificationRepository;
        private readonly ILoggingService _loggingService;
        private readonly IEmployeeService _employeeService;
        private readonly IErrorHandlerService _errorHandlerService;
        private readonly ITokenService _tokenService;
        private readonly AppSettings _appSettings;
        /// <summary>
        /// Base of every reset link, computed once in the constructor; for example a UrlRedirect of
        /// "X" gives "X/reset-password".
        /// </summary>
        private readonly string _redirectUrl;

        /// <summary>
        /// Every dependency except options is null-checked. Jwt settings are read here, so a
        /// missing Jwt section fails when the service is constructed, not at the first login.
        /// </summary>
        public LoginService(IOptions<AppSettings> options, ILoginRepository loginRepository,
                            ILoggingService loggingService, IErrorHandlerService errorHandlerService,
                            IEmployeeService employeeService, INotificationRepository notificationRepository,
                            ITokenService tokenService)
        {
            _appSettings = options.Value;
            _loginRepository = loginRepository ?? throw new ArgumentNullException(nameof(loginRepository));
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
            _employeeService = employeeService ?? throw new ArgumentNullException(nameof(employeeService));
            _errorHandlerService = errorHandlerService ?? throw new ArgumentNullException(nameof(errorHandlerService));
            _notificationRepository = notificationRepository ?? throw new ArgumentNullException(nameof(notificationRepository));
            _tokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
            _redirectUrl = _appSettings.Jwt.UrlRedirect + "/reset-password";
        }


        /// <summary>
        /// Obtiene los detalles del login por el input
        /// y valida la existencia de datos.
        /// </summary>
        /// <param name="username">El identificador del usuario</param>
        public async Task<BaseResponse<LoginResponseDTO>> AuthenticateAsync(string username, string password)
        {
            try
            {
                // The first-access check comes before the password is encrypted or compared. A
                // user who still has to set a password gets RESET_PASSWORD even if the password
                // they sent is correct.
                var isFirstAccess = await _employeeService.ValidateIsFirstAccess(username);
                // A null result from the employee service is treated as an unknown user and
                // returned as NOT_FOUND.
                if (isFirstAccess == null) { return _errorHandlerService.HandleErrorResponse<LoginResponseDTO>("NOT_FOUND", $"ERR006: No records found."); }

                /* Validar si es el primer acceso */
                if (isFirstAccess.Data) { return _errorHandlerService.HandleErrorResponse<LoginResponseDTO>("RESET_PASSWORD", isFirstAccess.Message); }


                // The repository only ever receives the encrypted value. It is produced with the
                // same CryptoConfig parameters that UpdateCredentialFirstAccessAsync uses when it
                // stores a new password, so those two paths must stay in step.
                var encryptedPassword = Crypto.Encrypt(password, _appSettings.CryptoConfig.PassPhrase, _appSettings.CryptoConfig.SaltValue, _appSettings.CryptoConfig.HashAlgorithm,
                            _appSettings.CryptoConfig.PasswordIterations, _appSettings.CryptoConfig.InitVector, _appSettings.CryptoConfig.KeySize);

                var loginDetails = await _loginRepository.AuthenticateAsync(username, encryptedPassword);
                // An EmployeeId of 0 is treated as no match, the same as a null result. Both give
                // INVALID_CREDENTIALS with the same message, so the caller cannot tell which one
                // happened.
                if (loginDetails == null || loginDetails.EmployeeId == 0) { return _errorHandlerService.HandleErrorResponse<LoginResponseDTO>("INVALID_CREDENTIALS", $"ERR008: Usuario o contraseña incorrectos."); }

                var tokenHandler = new JwtSecurityTokenHandler();
                // Session tokens are signed with Jwt.Key. Approval and reset tokens from
                // TokenService use Jwt.ApprovalTokenKey, so each kind is checked against its own
                // configured key.
                var key = Encoding.UTF8.GetBytes(_appSettings.Jwt.Key);
                var sessionExpirationHours = _appSettings.Jwt.SessionExpirationHours;
                // Email and Identification fall back to "" because Claim throws on a null value.
                // SupervisorId goes through string interpolation, so a null becomes "". The Name
                // claim joins Id and FullName; Id 42 with FullName "X" gives "42 - X". With
                // SessionExpirationHours 8 the token expires eight hours after the current UTC
                // time.
                var tokenDescriptor = new SecurityTokenDescriptor
                {
                    Subject = new ClaimsIdentity(
                    [
                        new Claim(ClaimTypes.Name, $"{loginDetails.Id} - {loginDetails.FullName}"),
                        new Claim(ClaimTypes.Email, loginDetails.WorkEmail ?? ""),
                        new Claim("UserId", loginDetails.Id.ToString()),
                        new Claim("Role", "User"),
                        new Claim("Application", "Nomina Services API"),
                        new Claim("UserIdentification", loginDetails.Identification ?? ""),
                        new Claim("SupervisorId", $"{loginDetails.SupervisorId}")
                    ]),
                    Expires = DateTime.UtcNow.AddHours(sessionExpirationHours),
                    Issuer = _appSettings.Jwt.Issuer,
                    Audience = _appSettings.Jwt.Audience,
                    SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256Signature)
                };
                var token = tokenHandler.CreateToken(tokenDescriptor);
                var tokenString = tokenHandler.WriteToken(token);
                // The signed token is stored on the DTO from the repository, so the caller gets
                // the login details and the token in one object.
                loginDetails.AccessToken = tokenString;
                return new BaseResponse<LoginResponseDTO>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = $"INF005: Record retrieved successfully with ID {username}.",
                    Data = loginDetails
                };
            }
            catch (Exception ex)
            {
                // Any exception, from the employee service, encryption, the repository or token
                // creation, is logged and reported as the same generic error.
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<LoginResponseDTO>("INTERNAL_SERVER_ERROR", "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// Obtiene los detalles del login por el input
        /// y valida la existencia de datos.
        /// </summary>
        /// <param name="username">El identificador del usuario</param>
        public async Task<BaseResponse<LoginResponseDTO>> ValidateCredentialsAsync(string username, string password)
        {
            // Runs the same first-access check, encryption and repository lookup as
            // AuthenticateAsync, in the same order and with the same error codes. It issues no
            // JWT, so AccessToken keeps whatever value the repository returned.
            try
            {
                var isFirstAccess = await _employeeService.ValidateIsFirstAccess(username);
                if (isFirstAccess == null) { return _errorHandlerService.HandleErrorResponse<LoginResponseDTO>("NOT_FOUND", $"ERR006: No records found."); }

                /* Validar si es el primer acceso */
                if (isFirstAccess.Data) { return _errorHandlerService.HandleErrorResponse<LoginResponseDTO>("RESET_PASSWORD", isFirstAccess.Message); }


                var encryptedPassword = Crypto.Encrypt(password, _appSettings.CryptoConfig.PassPhrase, _appSettings.CryptoConfig.SaltValue, _appSettings.CryptoConfig.HashAlgorithm,
                            _appSettings.CryptoConfig.PasswordIterations, _appSettings.CryptoConfig.InitVector, _appSettings.CryptoConfig.KeySize);

                var loginDetails = await _loginRepository.AuthenticateAsync(username, encryptedPassword);
                if (loginDetails == null || loginDetails.EmployeeId == 0) { return _errorHandlerService.HandleErrorResponse<LoginResponseDTO>("INVALID_CREDENTIALS", $"ERR008: Usuario o contraseña incorrectos."); }

                return new BaseResponse<LoginResponseDTO>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = $"INF005: Record retrieved successfully with ID {username}.",
                    Data = loginDetails
                };
            }
            catch (Exception ex)
            {
                // Exceptions are logged and mapped to INTERNAL_SERVER_ERROR, as in
                // AuthenticateAsync.
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<LoginResponseDTO>("INTERNAL_SERVER_ERROR", "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// Genera un token de restablecimiento de contraseña
        /// y registra la notificación por correo al usuario.
        /// </summary>
        /// <param name="username">El identificador del usuario</param>
        public async Task<BaseResponse<bool>> ResetPassword(string username)
        {
            try
            {
                // The username is looked up as an employee identification, not through the login
                // repository.
                var employee = await _employeeService.GetEmployeeByIdentificationAsync(username);
                if (employee == null || employee.Data == null) { return _errorHandlerService.HandleErrorResponse<bool>("NOT_FOUND", $"ERR006: No records found."); }
                // Inactive employees are turned away before any token is created or stored.
                if (employee.Data.Status == false) { return _errorHandlerService.HandleErrorResponse<bool>("UNAUTHORIZED_OR_DISABLED_USER", $"ERR013: El usuario esta inactivo o no autorizado."); }

                // The employee Id is passed as the request id and 0 as the approver id, with
                // action "ResetPassword" and model key "Security". The token is persisted by
                // TokenService, which returns "" instead of throwing if creation or storage fails.
                string token = await _tokenService.GenerateApprovalToken(employee.Data.Id, 0, "ResetPassword", employee.Data.Identification, "Security");

                // Preparar el valor del parámetro
                var resetPasswordEmail = new PasswordResetNotificationDTO()
                {
                    ModelId = employee.Data.Id,
                    Names = employee.Data.FullName,
                    Identification = employee.Data.Identification,
                    Email = employee.Data.WorkEmail,
                    AuditUser = employee.Data.Identification,
                    Requester = employee.Data.Identification,
                    UrlRedirect = $"{_redirectUrl}?token={token}&names={Uri.EscapeDataString(employee.Data.FullName ?? "")}&username={Uri.EscapeDataString(employee.Data.Identification ?? "")}",
                    CopyEmails = "",
                    Observation = "",
                    Message = ""
                };

                // "RESET_PASSWORD" selects the email template. RegisterNotification catches its
                // own errors, so a failed render or insert shows up here as false.
                bool isCreated = await RegisterNotification(resetPasswordEmail, "RESET_PASSWORD");

                // The result of queuing the email decides the response: SUCCESS with Data true, or
                // BAD_REQUEST with Data false. No exception is raised to the caller.
                return new BaseResponse<bool>
                {
                    Status = isCreated,
                    StatusCode = isCreated ? $"SUCCESS" : $"BAD_REQUEST",
                    Message = isCreated ? $"INF010: Registro de notificacion creada exitosamente para el modelo {username}." : $"ERR018: Registro de notificacion no ha sido para el modelo {username}.",
                    Data = isCreated
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<bool>("INTERNAL_SERVER_ERROR", "ERR007: Execute service Error.");
            }
        }

        /// <summary>
        /// Renders the email from a template, then stores it as a header record with IsSent false.
        /// Returns true only when both steps finish and false after logging any exception, so
        /// callers must check the result.
        /// </summary>
        public async Task<bool> RegisterNotification(PasswordResetNotificationDTO emailNotify, string templateCode)
        {
            try
            {
                // The template code and the DTO go to the repository's Razor renderer, which
                // returns both the HTML body and the subject.
                var (htmlContent, subject) = await _notificationRepository.GenerateVacationRequestHtmlWithRazorAsync(emailNotify, templateCode);

                /* Crear cabecera de envio */
                var record = new EmailHeaderNotificationDTO()
                {
                    EmailTo = emailNotify.Email,
                    EmailCC = emailNotify.CopyEmails,
                    EmailBCC = "",
                    Subject = subject,
                    Body = Encoding.UTF8.GetBytes(htmlContent),
                    BodyText = htmlContent,
                    Requester = emailNotify.Requester,
                    HasAttachment = false,
                    IsSent = false,
                    Observation = emailNotify.Observation,
                    AuditUser = emailNotify.AuditUser,
                    AuditDate = DateTime.Now,
                };

                // True is returned as soon as the insert finishes without throwing; the insert's
                // own result is not checked.
                await _notificationRepository.InsertEmailHeaderNotificationAsync(record);
                return true;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return false;
            }
        }

        /// <summary>
        /// Sets the password chosen at first access. Unlike AuthenticateAsync it does not check the
        /// first-access flag or the old password first.
        /// </summary>
        public async Task<BaseResponse<bool>> UpdateCredentialFirstAccessAsync(string username, string newPassword)
        {
            try
            {
                // Must use the same CryptoConfig parameters as the login paths, or the stored
                // value will not match what AuthenticateAsync sends to the repository.
                var encryptedPassword = Crypto.Encrypt(newPassword, _appSettings.CryptoConfig.PassPhrase, _appSettings.CryptoConfig.SaltValue, _appSettings.CryptoConfig.HashAlgorithm,
                            _appSettings.CryptoConfig.PasswordIterations, _appSettings.CryptoConfig.InitVector, _appSettings.CryptoConfig.KeySize);

                // false is passed as the second argument together with the encrypted password.
                var returnResult = await _employeeService.UpdateFirstAccessPasswordAsync(username, false, encryptedPassword);
                // A null response, null Data or an Id of 0 all count as failure and return
                // INVALID_CREDENTIALS. By that point Data is known to be non-null, so the
                // null-conditional has no effect.
                if (returnResult == null || returnResult.Data == null || returnResult.Data?.Id == 0) { return _errorHandlerService.HandleErrorResponse<bool>("INVALID_CREDENTIALS", $"ERR008: Usuario o contraseña incorrectos."); }

                return new BaseResponse<bool>
                {
                    Status = true,
                    StatusCode = "SUCCESS",
                    Message = $"INF003: Record updated successfully with ID {username}.",
                    Data = true
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return _errorHandlerService.HandleErrorResponse<bool>("INTERNAL_SERVER_ERROR", "ERR007: Execute service Error.");
            }
        }

    }

}
