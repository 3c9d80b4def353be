namespace TaldeDex.Services.Domain.V1.Modules.Security.DTO
{
    /// <summary>
    /// DTO que representa la información de sesión del usuario autenticado
    /// </summary>
    public class SessionUserInfoDTO
    {
        /// <summary>
        /// Identificador único del usuario
        /// </summary>
        public required string UserId { get; set; }

        /// <summary>
        /// Identificación del usuario también cédula
        /// </summary>
        public required string UserIdentification { get; set; }

        /// <summary>
        /// Nombre completo del usuario
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// Email del usuario
        /// </summary>
        public string? Email { get; set; }

        /// <summary>
        /// Rol del usuario
        /// </summary>
        public string? Role { get; set; }

        /// <summary>
        /// Aplicación desde la cual se autenticó el usuario
        /// </summary>
        public string? Application { get; set; }

        /// <summary>
        /// Identificación del supervisor asociado al usuario
        /// </summary>
        public string? SupervisorId { get; set; }
    }
}
