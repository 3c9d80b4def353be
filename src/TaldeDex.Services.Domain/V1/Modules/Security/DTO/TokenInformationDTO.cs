/*
 * Pairs a token validity flag with an optional remaining lifetime.
 */
namespace TaldeDex.Services.Domain.V1.Modules.Security.DTO
{
    public class TokenInformationDTO
    {
        public Boolean IsValid { get; set; }
        public TimeSpan? TimeRemaining { get; set; }
    }
}
