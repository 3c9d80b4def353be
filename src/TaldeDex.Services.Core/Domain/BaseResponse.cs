namespace TaldeDex.Services.Core.Domain
{
    /// <summary>
    /// Sobre común de las respuestas de la API.
    /// </summary>
    public interface IBaseResponse<T>
    {
        bool Status { get; set; }
        string StatusCode { get; set; }
        string Message { get; set; }
        T Data { get; set; }
    }

    /// <summary>
    /// Respuesta con estado, código (por ejemplo SUCCESS o NOT_FOUND), mensaje ERR/INF y datos.
    /// </summary>
    public class BaseResponse<T> : IBaseResponse<T>
    {
        public bool Status { get; set; }
        public string StatusCode { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }
}
