/*
 * Declares one asynchronous call that obtains an access token string for the given external access
 * configuration.
 */
using TaldeDex.Services.Domain.Modules.Security.Entities;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.SecurityAccessServices.Interfaces
{
    public interface ISecurityExternalAccessService
    {
        Task<string> GetAccessTokenAsync(SecurityExternalAccessConfig config);
    }
}
