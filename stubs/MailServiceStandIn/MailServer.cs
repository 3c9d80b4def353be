// Stand-in for the e-mail service and its OAuth2 token server (not the real service).
//   POST /oauth2/token  form client_id, client_secret, grant_type=client_credentials: a bearer token
//   POST /mail/send     OAuth2EmailRequest JSON with a Base64 body: one file a mail in the outbox
// Settings: MailStandIn:ClientId, MailStandIn:ClientSecret, MailStandIn:Outbox.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;

namespace MailServiceStandIn;

public static class MailServer
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var app = builder.Build();
        var settings = app.Configuration.GetSection("MailStandIn");
        var outbox = Path.Combine(app.Environment.ContentRootPath, settings["Outbox"] ?? "outbox");
        Directory.CreateDirectory(outbox);
        var issued = new ConcurrentDictionary<string, DateTime>();
        int sent = Directory.GetFiles(outbox, "*.eml")
            .Select(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out var n) ? n : 0).DefaultIfEmpty(0).Max();

        app.MapPost("/oauth2/token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            if (form["grant_type"] != "client_credentials" || form["client_id"] != settings["ClientId"]
                || form["client_secret"] != settings["ClientSecret"])
                return Results.Json(new { error = "invalid_client" }, statusCode: 401);
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            issued[token] = DateTime.UtcNow.AddHours(1);
            return Results.Json(new { token_type = "Bearer", expires_in = "3600", access_token = token });
        });

        app.MapPost("/mail/send", (HttpRequest request, MailRequest mail) =>
        {
            var header = request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ") ? header[7..] : "";
            if (!issued.TryGetValue(token, out var expires) || expires < DateTime.UtcNow)
                return Results.Json(new { accion = "send", estado = "Error", valor = (int?)null, observacion = "invalid token" }, statusCode: 401);
            var to = Addresses(mail?.To);
            if (to.Count == 0 || string.IsNullOrWhiteSpace(mail.Subject))
                return Results.Json(new { accion = "send", estado = "Error", valor = (int?)null, observacion = "recipients and subject are required" }, statusCode: 400);

            var id = Interlocked.Increment(ref sent);
            var text = new StringBuilder()
                .AppendLine($"To: {string.Join(", ", to)}")
                .AppendLine($"Cc: {string.Join(", ", Addresses(mail.Cc))}")
                .AppendLine($"Bcc: {string.Join(", ", Addresses(mail.Cco))}")
                .AppendLine($"Subject: {mail.Subject}")
                .AppendLine($"X-Requesting-System: {mail.OriginSystem}")
                .AppendLine("Content-Type: text/html; charset=utf-8")
                .AppendLine()
                .AppendLine(Encoding.UTF8.GetString(Convert.FromBase64String(mail.Body ?? "")));
            File.WriteAllText(Path.Combine(outbox, $"{id:D6}.eml"), text.ToString());
            return Results.Json(new { accion = "send", estado = "Success", valor = id, observacion = "" });
        });
        return app;
    }

    private static List<string> Addresses(List<string> list) =>
        (list ?? new List<string>()).Where(a => !string.IsNullOrWhiteSpace(a)).ToList();
}

public sealed class MailRequest
{
    [JsonPropertyName("to")] public List<string> To { get; set; }
    [JsonPropertyName("cc")] public List<string> Cc { get; set; }
    [JsonPropertyName("cco")] public List<string> Cco { get; set; }
    [JsonPropertyName("asunto")] public string Subject { get; set; }
    [JsonPropertyName("body")] public string Body { get; set; }
    [JsonPropertyName("sistema_solicitante")] public string OriginSystem { get; set; }
}
