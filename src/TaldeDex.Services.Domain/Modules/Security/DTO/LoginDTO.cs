using System.ComponentModel;

namespace TaldeDex.Services.Domain.Modules.Security.DTO {
    /// <summary>
    /// DTO para solicitud de login usando identificación
    /// </summary>
    public class LoginIdentificationRequestDTO {
        /// <summary>
        /// Identificación del usuario (cédula/pasaporte)
        /// </summary>
        [DefaultValue("1700000001")]
        public string Identification { get; set; }

        /// <summary>
        /// Contraseña del usuario
        /// </summary>
        [DefaultValue("<password>")]
        public string Password { get; set; }
    }

    /// <summary>
    /// DTO para solicitud de autenticación
    /// </summary>
    public class LoginRequestDTO {
        /// <summary>
        /// Usuario (mismo que la identificación)
        /// </summary>
        [DefaultValue("1700000001")]
        public string Username { get; set; }

        /// <summary>
        /// Contraseña del usuario
        /// </summary>
        [DefaultValue("<password>")]
        public string Password { get; set; }
    }

    /// <summary>
    /// DTO para respuesta de autenticación
    /// </summary>
    public class LoginResponseDTO {
        public int Id { get; set; }
        public string FullName { get; set; }
        public string PreferredFullName { get; set; }
        public string Identification { get; set; }
        public string WorkEmail { get; set; }
        public string PersonalEmail { get; set; }
        /// <summary>
        /// Status is a nullable bool here, while User.Status is a string.
        /// </summary>
        public bool? Status { get; set; }
        /// <summary>
        /// IsAuthenticated is separate from Status. A user can exist and still fail authentication.
        /// </summary>
        public bool IsAuthenticated { get; set; }
        public string Message { get; set; }
        public int EmployeeId { get; set; }
        public string RoleName { get; set; }
        public string AccessToken { get; set; }
        /// <summary>
        /// Nullable int, while SessionUserInfoDTO.SupervisorId is a string.
        /// </summary>
        public int? SupervisorId { get; set; }
    }
}
