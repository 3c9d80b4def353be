/*
 * Wraps a token for validation; the required modifier forces Token to be set at construction.
 */
namespace TaldeDex.Services.Domain.Modules.Security.DTO
{
    public class TokenValidateDTO
    {
        public required string Token { get; set; }
    }
}
