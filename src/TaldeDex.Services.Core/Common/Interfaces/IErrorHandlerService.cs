using TaldeDex.Services.Core.Domain;

namespace TaldeDex.Services.Core.Common.Interfaces
{
    /// <summary>
    /// Construye las respuestas de error con el formato común de la API.
    /// </summary>
    public interface IErrorHandlerService
    {
        /// <summary>
        /// Retorna una respuesta con Status en false, el código de estado y el mensaje indicados.
        /// </summary>
        BaseResponse<T> HandleErrorResponse<T>(string statusCode, string message);
    }
}
