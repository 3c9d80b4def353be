using TaldeDex.Services.Domain.Modules.Notifications.Entities;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.NotificationServices.EmailNotification.Interface
{
    /// <summary>
    /// Implementations report the outcome as a bool. Callers get false on failure rather than an
    /// exception.
    /// </summary>
    public interface IEmailSender
    {

        /// <summary>
        /// Envia un email y retorna True o false.
        /// </summary>
        /// <param name="payloadNotification"></param>
        /// <returns></returns>
        public Task<bool> SendEmailAsync(OAuth2EmailRequest payloadNotification);

    }
}
