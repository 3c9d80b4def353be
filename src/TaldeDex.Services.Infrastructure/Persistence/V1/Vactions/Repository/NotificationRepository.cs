using AutoMapper;
using Microsoft.EntityFrameworkCore;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Vacations.DTO;
using TaldeDex.Services.Domain.Modules.Vacations.Entities;
using TaldeDex.Services.Infrastructure.Persistence.Context;
using TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Interfaces;
using TaldeDex.Services.Infrastructure.NotificationServices.EmailNotification.Interface;
using TaldeDex.Services.Domain.Modules.Notifications.Entities;

namespace TaldeDex.Services.Infrastructure.Persistence.V1.Vactions.Repository
{
    /// <summary>
    /// Clase que proporciona métodos para interactuar con las notificaciones de vacaciones
    /// en la base de datos. Utiliza AutoMapper para convertir entidades a DTOs y viceversa.
    /// </summary>
    public class NotificationRepository : INotificationRepository
    {
        private readonly NominaDBContext _context;
        private readonly ILoggingService _loggingService;
        private readonly IMapper _mapper;
        private readonly IEmailSender _emailSender;

        /// <inheritdoc />
        public string Message { get; set; }

        /// <inheritdoc />
        public string StatusCode { get; set; }

        /// <summary>
        /// Constructor del repositorio de notificaciones de vacaciones.
        /// </summary>
        /// <param name="context">Contexto de la base de datos.</param>
        public NotificationRepository(NominaDBContext context, IMapper mapper, ILoggingService loggingService, IEmailSender emailSender)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
            _mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            _emailSender = emailSender ?? throw new ArgumentNullException(nameof(emailSender));
            // Start empty so callers reading status before any failure never see null.
            Message = string.Empty;
            StatusCode = string.Empty;
        }

        /// <inheritdoc />
        public async Task<EmailHeaderNotificationDTO> InsertEmailHeaderNotificationAsync(EmailHeaderNotificationDTO emailHeaderNotificationDTO)
        {
            // The header row is saved before the e-mail is sent, so a failed send still leaves a
            // stored notification with IsSent unchanged.
            try
            {
                //un log que indique la solicitud
                _loggingService.LogWarning("Notificacion a crear " + emailHeaderNotificationDTO.Subject+ ".");

                var entity = _mapper.Map<EmailHeaderNotification>(emailHeaderNotificationDTO);

                _context.EmailHeaderNotification.Add(entity);

                await _context.SaveChangesAsync();
                // Reload picks up values the database sets on insert, such as defaults, before the
                // e-mail is built.
                await _context.Entry(entity).ReloadAsync();


                _loggingService.LogWarning($"Notificacion creada {entity?.Id}.");

                // --- Correo ---
                if (entity != null)
                {
                    var asunto = entity.Subject;

                    // The body is sent Base64-encoded from its UTF-8 bytes; for example the text
                    // "Hi" becomes "SGk=".
                    var bodyMensajeBase64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(entity.BodyText));

                    var toList = new List<string> { entity.EmailTo };
                    // CC always holds one entry, even when EmailCC is null or empty; the sender
                    // receives it as is.
                    var ccList = new List<string> { entity.EmailCC };

                    var request = new OAuth2EmailRequest
                    {
                        To = toList,
                        CC = ccList,
                        Subject = asunto,
                        Body = bodyMensajeBase64,
                        OriginSystem = "TaldeDex"
                    };

                    // Only a true result marks the row as sent; a false result leaves IsSent as
                    // saved and is not reported as an error.
                    var sent = await _emailSender.SendEmailAsync(request);
                    if (sent)
                    {
                        entity.IsSent = true;
                        _context.EmailHeaderNotification.Update(entity);
                        await _context.SaveChangesAsync();
                        await _context.Entry(entity).ReloadAsync();
                    }
                }

                // --- Fin Correo ---

                return _mapper.Map<EmailHeaderNotificationDTO>(entity);
            }
            catch (Exception ex)
            {
                // These properties record the last failure for callers that read them before the
                // exception is rethrown.
                StatusCode = "INTERNAL_SERVER_ERROR";
                Message = ex.Message;
                _loggingService.LogError(ex, "Error al guardar la notificacion.");
                throw;
            }
        }




        /// <summary>
        /// Genera el HTML de una solicitud de vacaciones utilizando RazorLight y un template de la base de datos.
        /// El template soporta sintaxis Razor (ej: @Model.FullName).
        /// </summary>
        /// <typeparam name="T">Tipo del modelo a utilizar en el template (ej: VacationRequestDTO).</typeparam>
        /// <param name="model">Modelo con los datos de la solicitud de vacaciones.</param>
        /// <param name="templateCode">Código del template a utilizar.</param>
        /// <returns>HTML renderizado con los datos del modelo y Subject.</returns>
        public async Task<(string HtmlBody, string Subject)> GenerateVacationRequestHtmlWithRazorAsync<T>(T model, string templateCode)
        {
            try
            {
                // Only an active template (Status true) with a matching code is used; if several
                // match, which one comes first is not ordered.
                var htmlTemplate = await _context.NotificacionTemplate
                    .AsNoTracking()
                    .FirstOrDefaultAsync(t => t.Code == templateCode && t.Status);

                // A missing template yields two empty strings rather than an exception, the same
                // result as a render failure.
                if (htmlTemplate == null)
                {
                    _loggingService.LogWarning("No se encontró un template activo para Solicitud de Vacaciones.");
                    return (string.Empty, string.Empty);
                }

                // Renderizar el template Razor con el modelo
                var engine = new RazorLight.RazorLightEngineBuilder()
                    .UseMemoryCachingProvider()
                    .Build();

                // A fixed key is safe here only because each call uses its own fresh engine cache.
                var templateKey = "templateKey";
                var result = await engine.CompileRenderStringAsync(templateKey, htmlTemplate.TemplateContent, model);
                return (result, htmlTemplate.Subject);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al generar HTML dinámico con RazorLight.");
                return (string.Empty, string.Empty);
            }
        }
    }
}
