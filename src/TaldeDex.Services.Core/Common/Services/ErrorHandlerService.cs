using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Core.Domain;

namespace TaldeDex.Services.Core.Common.Services
{
    /// <summary>
    /// Implementación de <see cref="IErrorHandlerService"/>.
    /// </summary>
    public class ErrorHandlerService : IErrorHandlerService
    {
        public BaseResponse<T> HandleErrorResponse<T>(string statusCode, string message)
        {
            return new BaseResponse<T>
            {
                Status = false,
                StatusCode = statusCode,
                Message = message
            };
        }
    }
}
