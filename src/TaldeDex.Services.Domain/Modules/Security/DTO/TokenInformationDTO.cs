/*
 * Reports whether a token is valid and, optionally, how much time it has left.
 */
namespace TaldeDex.Services.Domain.Modules.Security.DTO
{
    public class TokenInformationDTO
    {
        public bool IsValid { get; set; }
        public TimeSpan? TimeRemaining { get; set; }
    }
}
