namespace TaldeDex.Services.Core.Domain
{
    /// <summary>
    /// Sección AppSettings de appsettings.json.
    /// </summary>
    public class AppSettings
    {
        public JwtSettings Jwt { get; set; }
        public CryptoConfig CryptoConfig { get; set; }
        public SecurityProviderSettings SecurityProvider { get; set; }
        public NotificationSettings Notifications { get; set; }
    }

    /// <summary>
    /// Firma de los tokens de sesión y de aprobación, y la URL del portal que abre los enlaces.
    /// </summary>
    public class JwtSettings
    {
        public string Key { get; set; }
        public string Issuer { get; set; }
        public string Audience { get; set; }
        public int SessionExpirationHours { get; set; }
        public string ApprovalTokenKey { get; set; }
        public int ApprovalExpirationHours { get; set; }
        public string UrlRedirect { get; set; }
    }

    /// <summary>
    /// Parámetros de <see cref="Crypto.Encrypt"/> para las contraseñas.
    /// </summary>
    public class CryptoConfig
    {
        public string PassPhrase { get; set; }
        public string SaltValue { get; set; }
        public string HashAlgorithm { get; set; }
        public int PasswordIterations { get; set; }
        public string InitVector { get; set; }
        public int KeySize { get; set; }
    }

    public class SecurityProviderSettings
    {
        public EmailOAuth2Settings EmailOAuth2 { get; set; }
    }

    /// <summary>
    /// Servicio de correo: UrlAuth entrega el token OAuth2 y UrlRedirect recibe el correo.
    /// </summary>
    public class EmailOAuth2Settings
    {
        public string UrlAuth { get; set; }
        public string UrlRedirect { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }

    public class NotificationSettings
    {
        public string EmailCC { get; set; }
    }
}
