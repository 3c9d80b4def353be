/*
 * Issues, checks and revokes the short-lived JWTs used for approval and password-reset links. Each
 * issued token is signed with the approval key and also stored through ISecurityTokenRepository
 * with its claims serialized as JSON. That stored record is what lets a token be marked used or
 * invalid later. GetTokenValidity checks the stored record first, then the signature, and computes
 * the remaining lifetime itself; an expired token's record is invalidated at that point. Most
 * methods log failures and return "", false or an error response instead of throwing.
 * ValidateToken is the one that lets validation exceptions propagate.
 */
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using TaldeDex.Services.Application.V1.Modules.Security.Interface;
using TaldeDex.Services.Core.Common.Interfaces;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Domain.Modules.Security.DTO;
using TaldeDex.Services.Infrastructure.Persistence.V1.Security.Interfaces;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

namespace TaldeDex.Services.Application.V1.Modules.Security.Services
{
    public class TokenService : ITokenService
    {
        private readonly AppSettings _appSettings;
        private readonly ILoggingService _loggingService;
        private readonly ISecurityTokenRepository _securityTokenRepository;
        /// <summary>
        /// Approval tokens use Jwt.ApprovalTokenKey, not the session key. Issuer, audience and
        /// lifetime settings are copied once at construction.
        /// </summary>
        private readonly string _secretKey;
        private readonly string _issuer;
        private readonly string _audience;
        private readonly int _expirationHours;
        private readonly string _authorizeUrl;

        public TokenService(IOptions<AppSettings> options, ILoggingService loggingService, ISecurityTokenRepository securityTokenRepository)
        {
            _appSettings = options.Value;
            _loggingService = loggingService ?? throw new ArgumentNullException(nameof(loggingService));
            _securityTokenRepository = securityTokenRepository ?? throw new ArgumentNullException(nameof(securityTokenRepository));

            // Every value read here comes from AppSettings.Jwt, so a missing Jwt section fails at
            // construction.
            _secretKey = _appSettings.Jwt.ApprovalTokenKey;
            _issuer = _appSettings.Jwt.Issuer;
            _audience = _appSettings.Jwt.Audience;
            _expirationHours = _appSettings.Jwt.ApprovalExpirationHours;
            _authorizeUrl = _appSettings.Jwt.UrlRedirect;
        }

        /* Tokens */

        /// <summary>
        ///     Generar un token temporal para aprobación de vacaciones.
        /// </summary>
        /// <param name="requestId">Identificador de la solicitud.</param>
        /// <param name="userIdApproval">Identificador del aprobador.</param>
        /// <param name="action">Acción solicitada.</param>
        /// <returns>Token JWT.</returns>
        public async Task<string> GenerateApprovalToken(int requestId, int userIdApproval, string action, string userApproval, string ModelName = "BoletaVacaciones")
        {
            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                var key = Encoding.UTF8.GetBytes(_secretKey);

                // One timestamp is used for the JWT expiry, the expiresIn claim and the stored
                // ExpirationDateTime, so all three agree.
                var expirationTime = DateTime.UtcNow.AddHours(_expirationHours);

                var tokenPersintenceDTO = new TokenPersintenceDTO()
                {
                    RequestId = requestId.ToString(),
                    UserIdApproval = userIdApproval.ToString(),
                    Action = action,
                    UserApproval = userApproval,
                    ExpiresIn = expirationTime,
                    UrlAuthorize = _authorizeUrl,
                };

                // Crear el token con Claims
                var tokenDescriptor = new SecurityTokenDescriptor
                {
                    Subject = new ClaimsIdentity(
                    [
                        new Claim("requestId", tokenPersintenceDTO.RequestId),
                        new Claim("userIdApproval", tokenPersintenceDTO.UserIdApproval),
                        new Claim("action", tokenPersintenceDTO.Action),
                        new Claim("userApproval", tokenPersintenceDTO.UserApproval),
                        new Claim("expiresIn", tokenPersintenceDTO.ExpiresIn.ToString("o")),
                        new Claim("urlAuthorize", tokenPersintenceDTO.UrlAuthorize),
                    ]),
                    Expires = expirationTime,
                    Issuer = _issuer,
                    Audience = _audience,
                    SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256Signature)
                };

                var token = tokenHandler.CreateToken(tokenDescriptor);
                var resultWriteToken = tokenHandler.WriteToken(token);

                // Serialización del objeto DTO a JSON
                var jsonOptions = Newtonsoft.Json.Formatting.Indented; // Para que el JSON sea legible           
                // The same DTO is serialized as indented JSON and stored with the token as
                // AdditionalInformation.
                string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(tokenPersintenceDTO, jsonOptions);

                // Each new record starts valid and unused. The model key defaults to
                // "BoletaVacaciones" when the caller gives none.
                var securityToken = new SecurityTokensDTO()
                {
                    Token = resultWriteToken,
                    ModelId = requestId,
                    ModelKey = ModelName,
                    Origin = action,
                    ExpirationDateTime = expirationTime,
                    IsValid = true,
                    IsUsed = false,
                    UserCreated = userApproval,
                    AdditionalInformation = jsonString,
                };

                // The token string is returned only after the record is stored. Anything that
                // throws, including the insert, makes the method return "" instead.
                await _securityTokenRepository.CreateAsync(securityToken);

                return resultWriteToken;
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "ERR007: Execute service Error.");
                return "";
            }
        }

        /// <summary>
        ///     Validar un token.
        /// </summary>
        /// <param name="token">Token a validar.</param>
        /// <returns>Resultado de la validación.</returns>
        public ClaimsPrincipal ValidateToken(string token)
        {
            // Unlike GetTokenValidity, this checks lifetime through the handler, with its default
            // five-minute clock skew, and ignores the stored record. An invalid or expired token
            // throws from ValidateToken rather than returning null.
            var key = Encoding.UTF8.GetBytes(_secretKey);
            var tokenHandler = new JwtSecurityTokenHandler();
            var validationParameters = new TokenValidationParameters
            {
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = new SymmetricSecurityKey(key),
                ValidateIssuer = true,
                ValidateAudience = true,
                ValidateLifetime = true,
                ValidIssuer = _issuer,
                ValidAudience = _audience
            };

            return tokenHandler.ValidateToken(token, validationParameters, out _);
        }

        /// <summary>
        ///     Obtener información del token (validez, expiración).
        /// </summary>
        /// <param name="token">Token JWT.</param>
        /// <returns>Información del token.</returns>
        public async Task<IBaseResponse<TokenInformationDTO>> GetTokenValidity(string token)
        {
            try
            {
                // The stored record is checked first. A token already marked used or invalid is
                // rejected with ERR016 before its signature is looked at.
                var persistent = await _securityTokenRepository.GetByTokenAsync(token);

                if (persistent != null && (persistent.IsUsed == true || persistent.IsValid == false))
                {
                    return new BaseResponse<TokenInformationDTO>
                    {
                        StatusCode = "INVALID_TOKEN",
                        Status = false,
                        Message = "ERR016: El token no es válido o ha sido utilizado anteriormente.",
                    };
                }

                var handler = new JwtSecurityTokenHandler();
                // Lifetime checking is turned off so an expired but correctly signed token still
                // validates. That lets the method report the remaining time itself and invalidate
                // the stored record.
                var validationParameters = new TokenValidationParameters
                {
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_secretKey)),
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    ValidateLifetime = false,
                    ValidIssuer = _issuer,
                    ValidAudience = _audience
                };

                JwtSecurityToken? jwtToken;
                try
                {
                    handler.ValidateToken(token, validationParameters, out var validatedToken);
                    jwtToken = validatedToken as JwtSecurityToken;
                }
                catch (SecurityTokenException)
                {
                    jwtToken = null;
                }

                // A token with no stored record is rejected even if its signature is good, and so
                // is one whose signature fails.
                if (persistent == null || jwtToken == null)
                {
                    return new BaseResponse<TokenInformationDTO>
                    {
                        StatusCode = "INVALID_TOKEN",
                        Status = false,
                        Message = "ERR014: El token no es válido.",
                    };
                }

                var expirationTime = jwtToken.ValidTo;
                var currentTime = DateTime.UtcNow;

                // The remaining time is measured with no clock skew. For example, a ValidTo of
                // 10:00 checked at 10:30 gives minus 30 minutes and is reported as expired.
                var timeRemaining = expirationTime - currentTime;

                if (timeRemaining.TotalSeconds <= 0)
                {
                    // An expired token is marked invalid but not used. Later calls then stop at
                    // the ERR016 check. The result of the update is ignored, and the response
                    // reports expiry either way.
                    await InvalidateToken(token, false);
                }

                // TimeRemaining is clamped to zero for expired tokens, so callers never see a
                // negative span.
                return new BaseResponse<TokenInformationDTO>
                {
                    StatusCode = timeRemaining.TotalSeconds > 0 ? "SUCCESS" : "INVALID_TOKEN",
                    Status = timeRemaining.TotalSeconds > 0,
                    Message = timeRemaining.TotalSeconds > 0 ? "INF008: El token válido" : "ERR014: El token no es válido.",
                    Data = new TokenInformationDTO
                    {
                        IsValid = timeRemaining.TotalSeconds > 0,
                        TimeRemaining = timeRemaining.TotalSeconds > 0 ? timeRemaining : TimeSpan.Zero
                    }
                };
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al verificar la vigencia del token.");
                return new BaseResponse<TokenInformationDTO>
                {
                    StatusCode = "INTERNAL_SERVER_ERROR",
                    Status = false,
                    Message = "ERR007: Execute service Error.",
                };
            }
        }

        /// <summary>
        /// Obtiene el registro persistido del token.
        /// </summary>
        /// <param name="token">Token JWT.</param>
        /// <returns>Detalles del Token Persistence.</returns>
        public async Task<SecurityTokensDTO?> GetTokenPersintence(string token)
        {
            // Passes the repository result straight through: null when the token has no record,
            // and exceptions are not caught.
            return await _securityTokenRepository.GetByTokenAsync(token);
        }

        /// <summary>
        /// Invalida un token JWT.
        /// </summary>
        /// <param name="token">Token a invalidar.</param>
        public async Task<bool> InvalidateToken(string token, bool isUsed)
        {
            try
            {
                // The isUsed flag records why the token was retired: true when its link was
                // consumed, false when it expired. IsValid is always cleared. Returns false when
                // there is no record or the update throws; otherwise it returns the repository's
                // update result.
                var persistent = await _securityTokenRepository.GetByTokenAsync(token);
                if (persistent == null) { return false; }
                persistent.IsUsed = isUsed; persistent.IsValid = false;
                return await _securityTokenRepository.UpdateAsync(persistent);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al invalidar el token.");
                return false;
            }
        }

        /// <summary>
        /// Invalida todos los token asociados a un modelo basado en Model y ModelId.
        /// </summary>
        /// <param name="Model">Asociado al modelo.</param>
        /// <param name="ModelId">Asociado al Id del modelo.</param>
        public async Task<bool> InvalidateTokenByModel(string Model, int ModelId)
        {
            try
            {
                // Retiring all tokens for a model key and id is left to the repository. Exceptions
                // are logged and reported as false.
                return await _securityTokenRepository.DisableTokenByModelsAsync(Model, ModelId);
            }
            catch (Exception ex)
            {
                _loggingService.LogError(ex, "Error al invalidar el token por modelos.");
                return false;
            }
        }
    }
}
