namespace TaldeDex.Services.Core.Domain
{
    /// <summary>
    /// Códigos de estado que viajan en <see cref="BaseResponse{T}.StatusCode"/>.
    /// </summary>
    public static class MessageCode
    {
        public const string SUCCESS = "SUCCESS";
        public const string CREATED = "CREATED";
        public const string NOT_FOUND = "NOT_FOUND";
        public const string INTERNAL_SERVER_ERROR = "INTERNAL_SERVER_ERROR";
    }
}
