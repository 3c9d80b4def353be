/*
 * Declares authentication by identification and password, answering a string inside a response
 * wrapper.
 */
using TaldeDex.Services.Core.Domain;

namespace TaldeDex.Services.Application.V2.Modules.Security.Interface
{
    public interface IAuthService
    {
        Task<IBaseResponse<string>> AuthenticateAsync(string identification, string password);
    }
}
