/*
 * Holds the signed-in user's identity and role as text; it travels with a VacationRequestDTO
 * inside VacationNotificationQueueItem.
 */
namespace TaldeDex.Services.Domain.Modules.Security.DTO {
    /// <summary>
    /// DTO para información de usuario en sesión
    /// </summary>
    public class SessionUserInfoDTO {
        public required string UserId { get; set; }
        public required string UserIdentification { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Role { get; set; }
        public string Application { get; set; }
        /// <summary>
        /// This is text while LoginResponseDTO.SupervisorId is int?, so copying the value across
        /// needs a conversion.
        /// </summary>
        public string SupervisorId { get; set; }
    }
}
