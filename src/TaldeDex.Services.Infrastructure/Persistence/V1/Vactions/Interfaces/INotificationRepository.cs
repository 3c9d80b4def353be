using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.Entities;
using System.Threading.Tasks;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces
{
    public interface INotificationRepository
    {
        /// <summary>
        /// Message and StatusCode are instance state that the implementation sets for the caller to
        /// read after a call.
        /// </summary>
        string Message { get; set; }
        string StatusCode { get; set; }
        /// <summary>
        /// Renders a model with the template selected by templateCode and returns the HTML together
        /// with the template subject.
        /// </summary>
        Task<(string HtmlBody, string Subject)> GenerateVacationRequestHtmlWithRazorAsync<T>(T model, string templateCode);
        Task<EmailHeaderNotificationDTO> InsertEmailHeaderNotificationAsync(EmailHeaderNotificationDTO emailHeaderNotificationDTO);
    }
}
