namespace TaldeDex.Services.Core.Common.Interfaces
{
    /// <summary>
    /// Registro de eventos de la aplicación; los argumentos se aplican a los marcadores del mensaje.
    /// </summary>
    public interface ILoggingService
    {
        void LogInfo(string message, params object[] args);
        void LogWarning(string message, params object[] args);
        void LogError(Exception exception, string message, params object[] args);
    }
}
