using Microsoft.IdentityModel.Tokens;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using System.Security.Claims;
using System.Threading.Tasks;

namespace TaldeDex.Services.Application.V1.Modules.Security.Interface
{
    /// <summary>
    /// Approval tokens are tied to a request, an approving user and an action, and they are also
    /// persisted so they can be looked up and invalidated later.
    /// </summary>
    public interface ITokenService
    {
        /// <summary>
        /// Genera el token de aprobación
        /// </summary>
        /// <param name="requestId">ID de la solicitud (Requests)</param>
        /// <param name="userIdApproval">ID del usuario aprobador (UserApproval)</param>
        /// <param name="action">Acción del token (e.g., APPROVE, REJECT)</param>
        /// <param name="userApproval">Usuario aprobador</param>
        /// <returns>Token generado</returns>
        Task<string> GenerateApprovalToken(int requestId, int userIdApproval, string action, string userApproval, string ModelName = "BoletaVacaciones");

        /// <summary>
        /// Throws when the token cannot be validated.
        /// </summary>
        ClaimsPrincipal? ValidateToken(string token);
        /// <summary>
        /// Obtiene información de validez del token aprobación
        /// </summary>
        /// <param name="token">Token</param>
        /// <returns>Información de validez del token</returns>
        Task<IBaseResponse<TokenInformationDTO>> GetTokenValidity(string token);
        /// <summary>
        /// Obtiene el token de persistencia
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        Task<SecurityTokensDTO> GetTokenPersintence(string token);

        /// <summary>
        /// Invalida un token
        /// </summary>
        /// <param name="token">Token a invalidar</param>
        /// <param name="isUsed">Marca el token como usado</param>
        /// <returns>True si se invalidó correctamente</returns>
        Task<bool> InvalidateToken(string token, bool isUsed);
        /// <summary>
        /// Invalida los tokens por modelo y id del modelo
        /// </summary>
        /// <param name="Model"></param>
        /// <param name="ModelId"></param>
        /// <returns></returns>
        Task<bool> InvalidateTokenByModel(string Model, int ModelId);
    }
}
