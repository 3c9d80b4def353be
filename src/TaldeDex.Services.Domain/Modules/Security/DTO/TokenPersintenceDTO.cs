/*
 * Holds the data kept with a token. Action, UserApproval and UrlAuthorize start as empty strings,
 * RequestId and UserIdApproval start as null, and an unset ExpiresIn reads as DateTime.MinValue.
 */
namespace TaldeDex.Services.Domain.Modules.Security.DTO
{
    public class TokenPersintenceDTO
    {
        public string Action { get; set; } = string.Empty;
        public string UserApproval { get; set; } = string.Empty;
        public string UrlAuthorize { get; set; } = string.Empty;
        public string? RequestId { get; set; } = null; 
        public string? UserIdApproval { get; set; } = null;
        public DateTime ExpiresIn { get; set; }
    }
}
