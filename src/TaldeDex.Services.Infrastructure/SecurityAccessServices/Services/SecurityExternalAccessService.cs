/*
 * Requests an OAuth2 access token with the client-credentials grant by posting form-encoded client
 * id, secret and optional scope to the configured URL. It returns the token string, or null on a
 * non-success status or any exception; both cases are logged under the same error code, so callers
 * only need to check for null.
 */
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Domain.Modules.Security.Entities;
using TaldeDex.Services.Infrastructure.SecurityAccessServices.Interfaces;
using Newtonsoft.Json;

namespace TaldeDex.Services.Infrastructure.SecurityAccessServices.Services
{
    public class SecurityExternalAccessService : ISecurityExternalAccessService
    {
        private readonly ILoggingService _logger;

        public SecurityExternalAccessService(ILoggingService logger) 
        {
            _logger = logger;
        }

        public async Task<string?> GetAccessTokenAsync(SecurityExternalAccessConfig config)
        {
            try
            {
                using var client = new HttpClient();

                client.BaseAddress = new Uri(config.Url);
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                var request = new Dictionary<string, string>
                {
                    { "client_id", config.ClientId },
                    { "grant_type", "client_credentials" },
                    { "client_secret", config.ClientSecret }
                };

                // A null, empty or whitespace scope leaves the scope field out of the form
                // entirely.
                if (!string.IsNullOrWhiteSpace(config.Scope))
                {
                    request.Add("scope", config.Scope);
                }

                var content = new FormUrlEncodedContent(request);
                var response = await client.PostAsync(config.Url, content);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<ResponseAccessToken>(json);
                    // If the body deserializes to null, this line throws, and the catch below
                    // turns that into a null result.
                    return result.access_token;
                }

                _logger.LogWarning("ERR014: El token no es válido.");

                return null;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ERR014: El token no es válido.");
                return null;
            }
        }
    }
}
