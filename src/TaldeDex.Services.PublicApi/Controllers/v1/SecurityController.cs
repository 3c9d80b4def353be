using Asp.Versioning;
using Microsoft.AspNetCore.Mvc;
using TaldeDex.Services.Application.V1.Modules.Security.Interface;
using TaldeDex.Services.Domain.Modules.Security.DTO;

namespace TaldeDex.Services.PublicApi.Controllers.V1;

/// <summary>
/// Provides API endpoints for user authentication, token validation, and password management for the TaldeDex system.
/// </summary>
/// <remarks>The SecurityController exposes endpoints for handling security-related operations. All endpoints are
/// versioned using the 'version' route segment. This controller does not require authorization; password update
/// requires a valid token in the request body.</remarks>
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/[controller]")]
[ApiController]
public class SecurityController : ControllerBase
{
    private readonly ILoginService _loginService;
    private readonly ITokenService _tokenService;

    /// <summary>
    /// Initializes a new instance of the SecurityController class with the specified login service and token service.
    /// </summary>
    /// <param name="loginService">An implementation of ILoginService used to handle user authentication and login operations. Cannot be null.</param>
    /// <param name="tokenService">An implementation of ITokenService used to manage authentication tokens for secure access. Cannot be null.</param>
    public SecurityController(ILoginService loginService, ITokenService tokenService)
    {
        _loginService = loginService ?? throw new ArgumentNullException(nameof(loginService));
        _tokenService = tokenService ?? throw new ArgumentNullException(nameof(tokenService));
    }

    #region Login

    /// <summary>
    /// Login with username and password.
    /// </summary>
    /// <remarks>
    /// This method allows a user to log in by providing their username and password. It requires the user's username and password as a 
    /// 'LoginRequestDTO' object in the request body.
    /// </remarks>
    /// <param name="loginRequest">The login request containing the username and password.</param>
    /// <returns>An IActionResult representing the result of the login operation.</returns>
    [HttpPost("login")]
    public async Task<IActionResult> Login([FromBody] LoginRequestDTO loginRequest)
    {
        if (loginRequest == null || string.IsNullOrWhiteSpace(loginRequest.Username) || string.IsNullOrWhiteSpace(loginRequest.Password))
        {
            return BadRequest(new Core.Domain.BaseResponse<LoginResponseDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR008: Usuario o contraseña incorrectos."
            });
        }

        var response = await _loginService.AuthenticateAsync(loginRequest.Username, loginRequest.Password);

        if (response.StatusCode == "RESET_PASSWORD")
        {
            return BadRequest(response);
        }
        else if (!response.Status)
        {
            return Unauthorized(response);
        }

        return Ok(response);
    }

    #endregion Login

    #region Token
    /// <summary>
    /// Validates the provided JWT token and returns user information.
    /// </summary>
    /// <remarks>
    /// This method checks if the provided token is valid and returns the user information associated with it.
    /// Return the identification + identification and token type of the user if the token is valid, otherwise returns an error response.
    /// </remarks>
    /// <param name="tokenValidateDTO">The token validation request containing the JWT token.</param>
    /// <returns>An IActionResult containing the validation result and user information if valid.</returns>
    [HttpPost("token/validate")]
    public async Task<IActionResult> TokenValided([FromBody] TokenValidateDTO tokenValidateDTO)
    {
        if (tokenValidateDTO == null || string.IsNullOrWhiteSpace(tokenValidateDTO.Token))
        {
            return BadRequest(new Core.Domain.BaseResponse<TokenInformationDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR015: Los parametros o cuerpo no puede estar vacía."
            });
        }

        var response = await _tokenService.GetTokenValidity(tokenValidateDTO.Token);
        if (!response.Status)
        {
            return BadRequest(response);
        }

        return Ok(response);
    }
    #endregion Token

    #region Password Management
    /// <summary>
    /// Resets the password for the specified user.
    /// </summary>
    /// <param name="passwordResetDto">The password reset details, including the username and the flag indicating if it's the client's first access</param>
    /// <returns>An IActionResult representing the result of the password reset operation.</returns>
    [HttpPost("reset-password")]
    public async Task<IActionResult> ResetPassword([FromBody] PasswordResetDTO passwordResetDto)
    {
        if (passwordResetDto == null || string.IsNullOrWhiteSpace(passwordResetDto.UserName))
        {
            return BadRequest(new Core.Domain.BaseResponse<LoginResponseDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR008: Usuario o contraseña incorrectos."
            });
        }

        var response = await _loginService.ResetPassword(passwordResetDto.UserName);

        if (response.StatusCode == "RESET_PASSWORD")
        {
            return BadRequest(response);
        }
        else if (!response.Status)
        {
            return Unauthorized(response);
        }

        return Ok(response);
    }


    ///<summary>
    /// Updates the password for the specified user.
    /// </summary>
    /// <param name="passwordResetDto">The password reset details, including the username and the new password.</param>
    /// <returns>An IActionResult representing the result of the password update operation.</returns>
    [HttpPost("update-password")]
    public async Task<IActionResult> UpdatePassword([FromBody] PasswordResetDTO passwordResetDto)
    {
        if (passwordResetDto == null || string.IsNullOrWhiteSpace(passwordResetDto.UserName) || string.IsNullOrWhiteSpace(passwordResetDto.Password) || string.IsNullOrWhiteSpace(passwordResetDto.AuthorizedToken))
        {
            return BadRequest(new Core.Domain.BaseResponse<LoginResponseDTO>
            {
                Status = false,
                StatusCode = "BAD_REQUEST",
                Message = "ERR015: Los parametros o cuerpo no puede estar vacía."
            });
        }

        var tokenResponse = await _tokenService.GetTokenValidity(passwordResetDto.AuthorizedToken);
        // If the token is not valid, return the response without updating the password
        if (!tokenResponse.Status)
        {
            return BadRequest(tokenResponse);
        }

        // The token must have been issued for the user whose password is being changed
        var tokenPersistence = await _tokenService.GetTokenPersintence(passwordResetDto.AuthorizedToken);
        if (tokenPersistence?.UserCreated?.Trim() != passwordResetDto.UserName)
        {
            return BadRequest(new Core.Domain.BaseResponse<TokenInformationDTO>
            {
                Status = false,
                StatusCode = "INVALID_TOKEN",
                Message = "ERR014: El token no es válido."
            });
        }

        var response = await _loginService.UpdateCredentialFirstAccessAsync(passwordResetDto.UserName, passwordResetDto.Password);

        if (response.StatusCode == "RESET_PASSWORD")
        {
            return BadRequest(response);
        }
        else if (!response.Status)
        {
            return BadRequest(response);
        }

        await _tokenService.InvalidateToken(passwordResetDto.AuthorizedToken, true);
        return Ok(response);
    }

    #endregion Password Management
}
