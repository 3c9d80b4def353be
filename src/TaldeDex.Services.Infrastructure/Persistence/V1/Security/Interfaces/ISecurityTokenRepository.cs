/*
 * Declares asynchronous storage for security tokens keyed by the token string: lookup with a
 * nullable result, create, update, delete, and disabling the tokens linked to a model name and id.
 */
using TaldeDex.Services.Domain.Modules.Security.DTO;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Security.Interfaces
{

    public interface ISecurityTokenRepository
    {
        Task<SecurityTokensDTO?> GetByTokenAsync(string token);
        Task<SecurityTokensDTO> CreateAsync(SecurityTokensDTO securityTokenDTO);
        Task<bool> UpdateAsync(SecurityTokensDTO securityTokenDTO);
        Task<bool> DeleteAsync(string token);
        Task<bool> DisableTokenByModelsAsync(string Model, int ModelId);
    }
}
