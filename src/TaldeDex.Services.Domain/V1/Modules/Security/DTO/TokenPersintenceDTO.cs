/*
 * Carries an approval request's token data; non-nullable strings default to empty, never null,
 * when unset.
 */
namespace TaldeDex.Services.Domain.V1.Modules.Security.DTO
{
    public class TokenPersintenceDTO
    {
        public string? RequestId { get; set; }

        public string Action { get; set; } = string.Empty;

        public string UserApproval { get; set; } = string.Empty;

        public string? UserIdApproval { get; set; }

        public DateTime ExpiresIn { get; set; }

        public string UrlAuthorize { get; set; } = string.Empty;
    }
}
