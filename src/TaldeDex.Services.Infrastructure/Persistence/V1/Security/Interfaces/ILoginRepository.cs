/*
 * Declares a single asynchronous operation that checks a username and password and returns a
 * LoginResponseDTO.
 */
using TaldeDex.Services.Domain.Modules.Security.DTO;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Security.Interfaces
{
    public interface ILoginRepository
    {
        Task<LoginResponseDTO> AuthenticateAsync(string username, string password);
    }
}
