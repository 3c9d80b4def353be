using Microsoft.Extensions.Logging;
using TaldeDex.Services.Core.Common.Interfaces;

namespace TaldeDex.Services.Core.Common.Services
{
    /// <summary>
    /// Envía los eventos al logger del host, que los escribe en el archivo de logs.
    /// </summary>
    public class LoggingService : ILoggingService
    {
        private readonly ILogger<LoggingService> _logger;

        public LoggingService(ILogger<LoggingService> logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public void LogInfo(string message, params object[] args) => _logger.LogInformation(message, args);

        public void LogWarning(string message, params object[] args) => _logger.LogWarning(message, args);

        public void LogError(Exception exception, string message, params object[] args) => _logger.LogError(exception, message, args);
    }
}
