namespace TaldeDex.Services.Domain.Modules.Shared.DTO {
    /// <summary>
    /// DTO para configuración del sistema (genérico)
    /// </summary>
    public class ConfigurationSettingDTO {
        /// <summary>
        /// This is a generic setting row. IsActive is nullable, so null is distinct from false.
        /// </summary>
        public int Id { get; set; }
        public string Description { get; set; }
        public bool? IsActive { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// Column carries a name as text, next to its Value.
        /// </summary>
        public string Column { get; set; }
    }
}
