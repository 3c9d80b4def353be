/*
 * Checks an identification and password against stored employee records and, on success, returns a
 * signed JWT as the response data. The password is encrypted with the configured crypto settings
 * and compared with the stored value. Unknown users and wrong passwords get the same 404 NOT_FOUND
 * response. The token carries the employee's identity claims, expires after 24 hours and is signed
 * with HMAC-SHA256 using the configured JWT key.
 */
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using TaldeDex.Services.Application.V2.Modules.Security.Interface;
using TaldeDex.Services.Core.Domain;
using TaldeDex.Services.Infrastructure;
using TaldeDex.Services.Infrastructure.Persistence.V1.Security.Interfaces;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;

namespace TaldeDex.Services.Application.V2.Modules.Security.Services
{
    public class AuthService : IAuthService
    {

        private readonly AppSettings _appSettings;

        private readonly IUserNominaRepository _userRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthService"/> class.
        /// </summary>
        /// <param name="options">The application settings.</param>
        /// <param name="userRepository">The user repository.</param>
        public AuthService(IOptions<AppSettings> options, IUserNominaRepository userRepository)
        {
            // Options.Value is read once here, and this instance keeps that settings object for
            // all later calls.
            _appSettings = options.Value;
            _userRepository = userRepository;
        }

        /// <summary>
        /// Authenticates a user.
        /// </summary>
        /// <param name="identification">The user identification.</param>
        /// <param name="password">The user password.</param>
        /// <returns>A response holding the token if the authentication is successful, otherwise a NOT_FOUND response.</returns>
        public async Task<IBaseResponse<string>> AuthenticateAsync(string identification, string password)
        {
            // The response starts as a 200 success and is switched to 404 only on failure, so the
            // success path just fills in Data.
            var response = new BaseResponse<string>
            {
                Status = true,
                StatusCode = "200",
                Message = ""
            };

            var employee = await _userRepository.GetByIdentificationAsync(identification);
            // Stored passwords are encrypted as in V1; the encrypted input is compared in constant time.
            var encryptedPassword = Crypto.Encrypt(password, _appSettings.CryptoConfig.PassPhrase, _appSettings.CryptoConfig.SaltValue, _appSettings.CryptoConfig.HashAlgorithm,
                        _appSettings.CryptoConfig.PasswordIterations, _appSettings.CryptoConfig.InitVector, _appSettings.CryptoConfig.KeySize);

            // The null checks come first, so GetBytes never receives a null stored password.
            // FixedTimeEquals also returns false when the two byte arrays differ in length.
            if (employee == null || employee.Password == null ||
                !CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(employee.Password), Encoding.UTF8.GetBytes(encryptedPassword)))
            {
                response.Status = false;
                response.StatusCode = "404";
                response.Message = "NOT_FOUND";

                return response;
            }

            var tokenHandler = new JwtSecurityTokenHandler();
            // The signing key is the UTF-8 bytes of the configured string, and the same bytes are
            // needed wherever these tokens are validated.
            var key = Encoding.UTF8.GetBytes(_appSettings.Jwt.Key);
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(
                [
                    new Claim(ClaimTypes.Name, $"{employee.Id} - {employee.FullName}"),
                    new Claim(ClaimTypes.Email, employee.WorkEmail),
                    new Claim("UserId", employee.Id.ToString()),
                    new Claim("Role", "User"),
                    new Claim("Application", "Nomina Services API"),
                    new Claim("UserIdentification", employee.Identification)
                ]),
                Expires = DateTime.UtcNow.AddHours(24),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256Signature)
            };

            var token = tokenHandler.CreateToken(tokenDescriptor);
            // WriteToken serialises the token into the compact header.payload.signature string
            // that is returned to the caller.
            var tokenString = tokenHandler.WriteToken(token);

            response.Data = tokenString;

            return response;
        }

    }
}
