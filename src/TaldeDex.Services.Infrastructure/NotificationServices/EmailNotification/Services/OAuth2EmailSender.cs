/*
 * Sends a notification email through an HTTP API protected by OAuth2. SendEmailAsync first asks
 * ISecurityExternalAccessService for an access token, using the auth URL and client credentials
 * that the constructor reads once from AppSettings. It then hands the request to
 * PostWithBearerTokenAsync, which serializes it to JSON and POSTs it with a bearer header to the
 * configured endpoint. The response text is deserialized as OAuth2EmailResponse, and only a Status
 * of "Success" yields true. Every failure path logs and returns false instead of throwing.
 */
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Notifications.Entities;
using TaldeDex.Services.Domain.Modules.Security.Entities;
using TaldeDex.Services.Infrastructure.NotificationServices.EmailNotification.Interface;
using TaldeDex.Services.Infrastructure.SecurityAccessServices.Interfaces;
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace TaldeDex.Services.Infrastructure.NotificationServices.EmailNotification.Services
{

    /// <summary>
    /// Servicio para Envio de Email con OAuth2
    /// </summary>
    public class OAuth2EmailSender : IEmailSender
    {
        private readonly AppSettings _appSettings;
        private readonly ISecurityExternalAccessService _externalAccessService;
        private readonly ILoggingService _logger;
        /// <summary>
        /// Token request settings are built once in the constructor and passed to
        /// GetAccessTokenAsync on every send.
        /// </summary>
        private readonly SecurityExternalAccessConfig _tokenConfig;
        /// <summary>
        /// Email API endpoint, taken from the UrlRedirect setting; PostWithBearerTokenAsync posts
        /// to it directly.
        /// </summary>
        private readonly string _urlApi;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="options"></param>
        /// <param name="externalAccessService"></param>
        /// <param name="logger"></param>
        public OAuth2EmailSender(IOptions<AppSettings> options, ISecurityExternalAccessService externalAccessService, ILoggingService logger)
        {
            _appSettings = options.Value;
            _externalAccessService = externalAccessService;
            _logger = logger;
            _urlApi = _appSettings.SecurityProvider.EmailOAuth2.UrlRedirect;

            _tokenConfig = new SecurityExternalAccessConfig
            {
                Url = _appSettings.SecurityProvider.EmailOAuth2.UrlAuth,
                ClientId = _appSettings.SecurityProvider.EmailOAuth2.ClientId,
                ClientSecret = _appSettings.SecurityProvider.EmailOAuth2.ClientSecret,
            };
        }

        /// <summary>
        /// Envio de notificación por email
        /// </summary>
        /// <param name="oAuth2EmailRequest"></param>
        /// <returns></returns>
        public async Task<bool> SendEmailAsync(OAuth2EmailRequest oAuth2EmailRequest)
        {
            try
            {
                _logger.LogWarning("ENVIAR EMAIL -  SendEmailAsync - " + oAuth2EmailRequest.Subject);
                string accessToken = await _externalAccessService.GetAccessTokenAsync(_tokenConfig);

                // An empty or whitespace token stops the send before any HTTP call is made.
                if (string.IsNullOrWhiteSpace(accessToken))
                {
                    _logger.LogWarning("ERR014: El token no es válido.");
                    return false;
                }

                var responseApi = await PostWithBearerTokenAsync(_urlApi, accessToken, oAuth2EmailRequest);
                // When the POST failed, responseApi holds an "Error: ..." text rather than JSON,
                // so this deserialization throws and the outer catch returns false.
                var result = JsonConvert.DeserializeObject<OAuth2EmailResponse>(responseApi);

                _logger.LogWarning("RESPUESTA -  SendEmailAsync - " + responseApi);

                // The comparison is exact and case-sensitive, so any other status, including
                // "success", is reported as a failure together with the response Observation.
                if (result.Status == "Success")
                {
                    _logger.LogInfo("INF013: Correo enviado correctamente a {0}.", oAuth2EmailRequest.To.FirstOrDefault());
                    return true;
                }
                else
                {
                    _logger.LogWarning("ERR019: Error al enviar el correo electrónico {0} evento {1}.", oAuth2EmailRequest.To.FirstOrDefault(), result.Observation);
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Catches everything, including a null To list or a null deserialized response, so
                // callers only ever see false and never an exception.
                _logger.LogError(ex, "ERR007: Execute service Error.");
                return false;
            }
        }


        /// <summary>
        /// Consumo de API REST
        /// </summary>
        /// <param name="url"></param>
        /// <param name="accessToken"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        public async Task<string> PostWithBearerTokenAsync(string url, string accessToken, object payload)
        {
            try
            {
                // A fresh HttpClient is created and disposed on each call.
                using var client = new HttpClient();
                client.BaseAddress = new Uri(url);
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                var json = JsonConvert.SerializeObject(payload);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                // An empty relative URI posts to BaseAddress itself, so url must be the full
                // endpoint.
                var response = await client.PostAsync("", content);
                // Turns a non-2xx status into HttpRequestException, which the first catch converts
                // into an error string.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException ex)
            {
                _logger.LogError(ex, "HTTP error while POSTing to " + url);
                // Failures are returned as text rather than thrown, so callers receive a string
                // that is not a real response body.
                return $"Error: {ex.Message}";
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unexpected error while POSTing to " + url);
                return $"Error: {ex.Message}";
            }
        }
    }
}
