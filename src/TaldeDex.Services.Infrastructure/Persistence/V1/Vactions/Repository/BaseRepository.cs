namespace TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Repository
{
    /// <summary>
    /// Clase base abstracta que proporciona propiedades comunes para el manejo de mensajes y códigos de estado
    /// en las operaciones de los repositorios.
    /// </summary>
    public abstract class BaseRepository
    {
        /// <summary>
        /// Obtiene o establece el mensaje asociado a la operación del repositorio.
        /// Este mensaje contiene información adicional sobre el resultado de la operación.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Obtiene o establece el código de estado de la operación del repositorio.
        /// Este código puede ser utilizado para indicar el resultado de la operación (éxito o fallo).
        /// </summary>
        public string StatusCode { get; set; }
    }
}
