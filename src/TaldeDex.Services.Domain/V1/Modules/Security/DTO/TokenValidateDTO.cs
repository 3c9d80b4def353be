/*
 * Wraps a single token string that every object initializer must set.
 */
namespace TaldeDex.Services.Domain.V1.Modules.Security.DTO
{
    public class TokenValidateDTO
    {
        public required string Token { get; set; }
    }
}
