using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Security.DTO;

namespace TaldeDex.Services.Application.V1.Modules.Security.Interface
{
    /// <summary>
    /// Login contract; AuthenticateAsync issues a JWT, while ValidateCredentialsAsync checks the
    /// same credentials without creating a token.
    /// </summary>
    public interface ILoginService
    {
        /// <summary>
        /// Autentica un usuario y retorna la información de sesión incluyendo el token JWT
        /// </summary>
        /// <param name="username">Nombre de usuario</param>
        /// <param name="password">Contraseña</param>
        /// <returns>Información de la sesión del usuario</returns>
        Task<BaseResponse<LoginResponseDTO>> AuthenticateAsync(string username, string password);

        /// <summary>
        /// Valida las credenciales del usuario sin generar un token
        /// </summary>
        /// <param name="username">Nombre de usuario</param>
        /// <param name="password">Contraseña</param>
        /// <returns>Información de la sesión del usuario</returns>
        Task<BaseResponse<LoginResponseDTO>> ValidateCredentialsAsync(string username, string password);
        /// <summary>
        /// Replaces the password given at first access; Data reports whether the change was
        /// applied.
        /// </summary>
        Task<BaseResponse<bool>> UpdateCredentialFirstAccessAsync(string username, string newPassword);
        /// <summary>
        /// Resets the password for the given user name; no new password is passed in.
        /// </summary>
        Task<BaseResponse<bool>> ResetPassword(string username);
    }
}
