/*
 * Serves the credential endpoints, which carry no Authorize attribute: login, token validity
 * checks, requesting a password reset, and setting a new password with an authorization token.
 * Each action rejects empty input with 400 before calling the login or token service, then maps
 * the service's BaseResponse to an HTTP status by inspecting StatusCode and Status. Password
 * update chains both services: the token must be valid and tied to the same user, then the
 * credential is changed, and only after that is the token invalidated.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.Modules.Security.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Security.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.v1.Modules.Security
{
    /// <summary>
    /// Security Controller API Version 1.0.
    /// </summary>
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    public class SecurityController : ControllerBase
    {
        #region Fields

        /// <summary>
        /// Authenticates users and performs password reset requests and credential changes.
        /// </summary>
        private readonly ILoginService _loginService;
        /// <summary>
        /// Checks, looks up and invalidates tokens by their string value.
        /// </summary>
        private readonly ITokenService _tokenService;

        #endregion

        #region constructor

        /// <summary>
        /// Security Controller.
        /// </summary>
        /// <param name="loginService">To login.</param>
        /// <param name="tokenService">Token session manager service.</param>
        /// <exception cref="ArgumentNullException">The service cannot be null.</exception>
        public SecurityController(ILoginService loginService, ITokenService tokenService)
        {
            // Both services are required; a missing one fails construction rather than the first
            // request.
            _loginService = loginService ?? throw new ArgumentNullException(nameof(loginService));
            _tokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
        }
        #endregion

        #region security Controller Methods.

        /// <summary>
        /// Manage users login.
        /// </summary>
        /// <param name="loginRequest">The login crededntials.</param>
        /// <returns>Return a IActionResult response.</returns>
        [HttpPost("login")]
        public async Task<IActionResult> Login([FromBody] LoginRequestDTO loginRequest)
        {
            // Blank credentials get the same ERR008 text as wrong ones and never reach the
            // service.
            if (loginRequest is null || string.IsNullOrWhiteSpace(loginRequest.Username) ||
                string.IsNullOrWhiteSpace(loginRequest.Password))
            {
                return BadRequest(new BaseResponse<LoginResponseDTO>()
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR008: Usuario o contraseña incorrectos.",
                });
            }

            var response = await _loginService.AuthenticateAsync(loginRequest.Username, loginRequest.Password);

            // This check comes before Status, so a RESET_PASSWORD result gives 400 even when
            // Status is false; only other failures give 401.
            if (response.StatusCode == "RESET_PASSWORD")
            {
                return BadRequest(response);
            }

            if (!response.Status)
            {
                return Unauthorized(response);
            }

            return Ok(response);
        }

        /// <summary>
        /// Valide token.
        /// </summary>
        /// <param name="tokenValidateDTO">The token to validate.</param>
        /// <returns>Return a IActionResult response.</returns>
        [HttpPost("token/validate")]
        public async Task<IActionResult> TokenValided([FromBody] TokenValidateDTO tokenValidateDTO)
        {
            // A missing body or blank token is a 400 without calling the token service.
            if (tokenValidateDTO is null || string.IsNullOrWhiteSpace(tokenValidateDTO.Token))
            {
                return BadRequest(new BaseResponse<TokenInformationDTO>()
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR015: Los parametros o cuerpo no puede estar vacía.",
                });
            }

            // Both an invalid token and a service failure come back as 400 carrying the service's
            // response.
            var response = await _tokenService.GetTokenValidity(tokenValidateDTO.Token);
            if (!response.Status)
            {
                return BadRequest(response);
            }

            return Ok(response);
        }

        /// <summary>
        /// Request to send email to allowed password change authorized.
        /// </summary>
        /// <param name="passwordResetDto">The information to enable the change password operation.</param>
        /// <returns>Return a IActionResult response.</returns>
        [HttpPost("reset-password")]
        public async Task<IActionResult> ResetPassword([FromBody] PasswordResetDTO passwordResetDto)
        {
            // Only the user name is used here; the password and token fields of the same DTO are
            // ignored.
            if (passwordResetDto is null || string.IsNullOrWhiteSpace(passwordResetDto.UserName))
            {
                return BadRequest(new BaseResponse<LoginResponseDTO>()
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR008: Usuario o contraseña incorrectos.",
                });
            }

            var response = await _loginService.ResetPassword(passwordResetDto.UserName);

            // Same mapping as Login: RESET_PASSWORD gives 400, any other failure 401, success 200.
            if (response.StatusCode == "RESET_PASSWORD")
            {
                return BadRequest(response);
            }

            if (!response.Status)
            {
                return Unauthorized(response);
            }

            return Ok(response);
        }

        /// <summary>
        /// Update password of authorized user.
        /// </summary>
        /// <param name="passwordResetDto">The href information to change the password.</param>
        /// <returns>Return a operation response.</returns>
        [HttpPost("update-password")]
        public async Task<IActionResult> UpdatePassword([FromBody] PasswordResetDTO passwordResetDto)
        {
            // All three fields must be non-blank; the token itself is only checked after this.
            if (passwordResetDto is null || string.IsNullOrWhiteSpace(passwordResetDto.UserName) ||
                string.IsNullOrWhiteSpace(passwordResetDto.Password) ||
                string.IsNullOrWhiteSpace(passwordResetDto.AuthorizedToken))
            {
                return BadRequest(new BaseResponse<LoginResponseDTO>()
                {
                    Status = false,
                    StatusCode = "BAD_REQUEST",
                    Message = "ERR015: Los parametros o cuerpo no puede estar vacía.",
                });
            }

            // Validity is checked first, and the persisted record is fetched only for a token that
            // passes.
            var tokenResult = await _tokenService.GetTokenValidity(passwordResetDto.AuthorizedToken);
            if (!tokenResult.Status)
            {
                return BadRequest(tokenResult);
            }

            // The token must have been issued for the user whose password is being changed.
            var tokenPersistence = await _tokenService.GetTokenPersintence(passwordResetDto.AuthorizedToken);
            // The stored creator name is trimmed but the request name is not, and the comparison
            // is case-sensitive; a null lookup result also fails here as INVALID_TOKEN.
            if (tokenPersistence?.UserCreated?.Trim() != passwordResetDto.UserName)
            {
                return BadRequest(new BaseResponse<TokenInformationDTO>()
                {
                    Status = false,
                    StatusCode = "INVALID_TOKEN",
                    Message = "ERR014: El token no es válido.",
                });
            }

            var response = await _loginService.UpdateCredentialFirstAccessAsync(passwordResetDto.UserName, passwordResetDto.Password);

            // Unlike Login and reset, every failed update gives 400, never 401.
            if (response.StatusCode == "RESET_PASSWORD")
            {
                return BadRequest(response);
            }

            if (!response.Status)
            {
                return BadRequest(response);
            }

            // The token is invalidated only after a successful update, so a failed update leaves
            // it usable for another attempt.
            await _tokenService.InvalidateToken(passwordResetDto.AuthorizedToken, true);
            return Ok(response);
        }
        #endregion
    }
}
