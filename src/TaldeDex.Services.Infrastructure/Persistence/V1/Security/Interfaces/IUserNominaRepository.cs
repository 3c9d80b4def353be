using TaldeDex.Services.Domain.Modules.Security.DTO;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Security.Interfaces
{
    /// <summary>
    /// Interface for UserNomina repository operations.
    /// </summary>
    public interface IUserNominaRepository
    {
        /// <summary>
        /// Returns null when no user matches the identification.
        /// </summary>
        Task<UserNominaDTO?> GetByIdentificationAsync(string identification);
    }

}
